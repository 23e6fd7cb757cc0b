// Stand-in for Unity's UI components: Image, Text and Button keep what they show; nothing is drawn.
namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        [SerializeField]
        private float Fill = 1f;

        /// <summary>
        /// Clamped to 0..1, as in the engine.
        /// </summary>
        public float fillAmount
        {
            get { return Fill; }
            set { Fill = value < 0f ? 0f : value > 1f ? 1f : value; }
        }
    }

    public class Text : Component
    {
        public string text = "";
    }

    public class Button : Component
    {
        public bool interactable = true;
    }
}
