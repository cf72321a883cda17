// Stands in for Unity's uGUI so that the scripts run outside the engine: only the members they call.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent<T0>
    {
        List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            listeners.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners.ToArray())
            {
                call(arg0);
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Scrollbar : Component
    {
        /// <summary>
        /// A plain field here, so a value outside 0 to 1 is kept as set; Unity's Scrollbar clamps
        /// its value to that range.
        /// </summary>
        public float value;
    }

    public class Dropdown : Component
    {
        public List<OptionData> options = new List<OptionData>();

        public class OptionData
        {
            public string text;

            public OptionData(string text)
            {
                this.text = text;
            }
        }
    }

    public class InputField : Component
    {
        string strText = "";
        public UnityEvent<string> onValueChanged = new UnityEvent<string>();

        // Setting the value it already has does nothing, as in Unity.
        public string text
        {
            get { return strText; }
            set
            {
                if (value != strText)
                {
                    strText = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
    }
}
