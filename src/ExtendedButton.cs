using UnityEngine.UI;

namespace UltimateFishmaster
{
    /// <summary>
    /// A Button that also carries ids and raises OnPress with its Id when clicked.
    /// </summary>
    public class ExtendedButton : Button
    {
        private EventHandler<int> _onPress = new EventHandler<int>();

        public int Id { get; set; }
        public string StringId { get; set; }
        public EventHandler<int> OnPress { get { return _onPress; } }

        protected override void Awake()
        {
            base.Awake();
            onClick.AddListener(() => _onPress.Invoke(Id));
        }
    }
}
