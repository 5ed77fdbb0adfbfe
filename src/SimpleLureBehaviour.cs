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
    }
}
