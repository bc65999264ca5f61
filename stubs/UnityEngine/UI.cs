// Part of a plain stand-in for the Unity engine (not Unity's code): UI text and event system.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        [SerializeField] private string m_Text = "";

        public string text { get { return m_Text; } set { m_Text = value; } }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        internal static readonly List<EventSystem> enabledSystems = new List<EventSystem>();
        private GameObject selected;

        // The first enabled event system.
        public static EventSystem current
        {
            get { return enabledSystems.Count > 0 ? enabledSystems[0] : null; }
        }

        public GameObject currentSelectedGameObject { get { return selected; } }

        public void SetSelectedGameObject(GameObject selected) { this.selected = selected; }

        internal override void EngineEnable() { if (!enabledSystems.Contains(this)) enabledSystems.Add(this); }
        internal override void EngineDisable() { enabledSystems.Remove(this); }
    }
}
