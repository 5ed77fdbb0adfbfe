/*
 * Concrete fish behaviour that gives its controller a SimpleFishStateManager. It can also swap the
 * eye sprite to a dead look, or scale the eye's parent to 1.6 times its default size.
 */
using UnityEngine;

namespace UltimateFishmaster
{
    public class SimpleFishBehaviour : FishBehaviourBase
    {
        [SerializeField] private Sprite _dieEye;
        [SerializeField] private SpriteRenderer _eyeSpriteRenderer;

        private Vector3 _defaultEyeScale;

        private void Start()
        {
            // The default eye scale is captured once here, and SetBigEye always scales from it.
            _defaultEyeScale = _eyeSpriteRenderer.transform.parent.localScale;
        }

        protected override void InitializeController()
        {
            Controller = new FishController(new SimpleFishStateManager(this));
        }

        public void SetDieEye()
        {
            _eyeSpriteRenderer.sprite = _dieEye;
        }

        public void SetBigEye(bool isBig)
        {
            // Because scaling starts from the stored default, repeated true calls do not compound.
            _eyeSpriteRenderer.transform.parent.localScale = isBig ? _defaultEyeScale * 1.6f : _defaultEyeScale;
        }
    }
}
