/*
 * Base for menu panels: Show activates the container, Hide deactivates it and reports whether it
 * had been visible, and each frame the Escape key calls PressBack, which does nothing here and is
 * overridden by subclasses.
 */
using System;
using UnityEngine;

namespace UltimateFishmaster.UI
{
    [Serializable]
    public class MenuPanel : MonoBehaviour
    {
        [SerializeField] private PanelType _type;
        [SerializeField] private Transform _container;

        public PanelType Type
        {
            get
            {
                return _type;
            }
        }

        public virtual void Show()
        {
            _container.gameObject.SetActive(true);
        }

        public virtual bool Hide()
        {
            if (_container.gameObject.activeSelf)
            {
                _container.gameObject.SetActive(false);
                // True only when this call actually hid the panel; false if it was already hidden.
                return true;
            }
            return false;
        }

        protected virtual void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // On Android the hardware back key reports as Escape, so this also handles the
                // back key.
                PressBack();
            }
        }

        protected virtual void PressBack()
        {

        }
    }
}
