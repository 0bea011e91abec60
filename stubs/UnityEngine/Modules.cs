// Stand-in for the Unity engine's scene manager, audio mixer, UI, EventSystems and TextMeshPro parts.
// A plain replacement written from the game's callers, not Unity itself; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        /// <summary>The scene is loaded at the end of the frame; its name is the path's last part.</summary>
        public static void LoadScene(string sceneName)
        {
            Engine.RequestScene(sceneName);
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = Engine.ActiveScene };
        }
    }
}

namespace UnityEngine.Audio
{
    /// <summary>The stand-in mixer shows each parameter it is set on the console.</summary>
    public class AudioMixer : Object
    {
        public bool SetFloat(string name, float value)
        {
            System.Console.WriteLine("[audio] " + this.name + " " + name + " = " + value.ToString(System.Globalization.CultureInfo.InvariantCulture));
            return true;
        }
    }
}

namespace UnityEngine.UI
{
    public class Selectable : Behaviour
    {
        public bool interactable = true;

        public bool IsInteractable() => interactable && enabled;
    }

    /// <summary>Holds doubles, as every caller hands it the statistics' doubles.</summary>
    public class Slider : Selectable
    {
        private double _value;
        private double _maxValue = 1;
        public double minValue;

        /// <summary>Kept within minValue and maxValue.</summary>
        public double value
        {
            get => _value;
            set => _value = System.Math.Min(System.Math.Max(value, minValue), _maxValue);
        }

        public double maxValue
        {
            get => _maxValue;
            set
            {
                _maxValue = value;
                this.value = _value;
            }
        }
    }

    public class Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
    }

    public class StandaloneInputModule : Behaviour
    {
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem)
        {
        }
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }
}

namespace TMPro
{
    using UnityEngine.UI;

    public class TMP_Dropdown : Selectable
    {
        public class OptionData
        {
            public string text;

            public override string ToString() => text;
        }

        public List<OptionData> options = new List<OptionData>();
        public int value;
        public string captionText = "";

        public void ClearOptions()
        {
            options.Clear();
        }

        public void AddOptions(List<string> optionTexts)
        {
            optionTexts.ForEach(t => options.Add(new OptionData { text = t }));
        }

        /// <summary>Shows the chosen option's text as the caption.</summary>
        public void RefreshShownValue()
        {
            captionText = value < options.Count ? options[value].text : "";
        }
    }
}
