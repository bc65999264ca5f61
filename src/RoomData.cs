using System.Collections.Generic;

[System.Serializable]
public class RoomData
{
    // indique si la salle a été visitée au moins une fois
    public bool visitee;
    // indique si toutes les cases ont été explorées au moins une fois
    public bool exploree;
    // cases ayant été explorées lors d'une ou plusieurs visites
    public List<string> cases;

    /// <summary>
    /// cases stays null here until something assigns a list.
    /// </summary>
    public RoomData()
    {

    }
}
