using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows a whole number with one digit sprite per child renderer, left to right.
/// </summary>
public class SpriteNumberScript : MonoBehaviour
{
    [Tooltip("Sprites des chiffres, de 0 à 9")]
    public Sprite[] digits = new Sprite[10];
    [Tooltip("Espace entre deux chiffres")]
    public float spacing = 0.3f;

    private List<SpriteRenderer> renderers = new List<SpriteRenderer>();

    public void UpdateText(int number)
    {
        string text = (number < 0 ? 0 : number).ToString();
        // Un renderer de plus par chiffre manquant
        while (renderers.Count < text.Length)
        {
            GameObject digit = new GameObject("Digit" + renderers.Count);
            digit.transform.parent = transform;
            digit.transform.localPosition = new Vector3(renderers.Count * spacing, 0, 0);
            renderers.Add(digit.AddComponent<SpriteRenderer>());
        }
        for (int i = 0; i < renderers.Count; i++)
        {
            renderers[i].gameObject.SetActive(i < text.Length);
            if (i < text.Length)
            {
                renderers[i].sprite = digits[text[i] - '0'];
            }
        }
    }
}
