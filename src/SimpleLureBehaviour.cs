namespace UltimateFishmaster
{
    /// <summary>
    /// The plain lure: ready to be taken while it is in the water.
    /// </summary>
    public class SimpleLureBehaviour : LureBehaviourBase
    {
        protected override void Initialize()
        {
            base.Initialize();
            WaterDetectorComponent.OnEnterEventHandler.AddListener(() => IsReady = true);
            WaterDetectorComponent.OnExitEventHandler.AddListener(() => IsReady = false);
        }

        protected override void OnStopDrag()
        {
            // Let go, an empty lure sinks by its buoyancy again (a catch's SetFish(null) left it without gravity).
            if (IsEmpty)
            {
                Rigidbody.gravityScale = Buoyancy;
            }
        }
    }
}
