/*
 * Registers every gameplay service for the gym scene, after the base bootstrapper has run.
 * ServiceLocator.GetService returns the first registered object of a type. InitServices and
 * LateInitServices also walk services in this list order, so moving a line changes both lookup
 * results and init order. One RotateInputModule instance is shared between the locator and the
 * input receiver.
 */
using System.Collections.Generic;
using AI;
using Cloud;
using Quests;

// The gym scene's bootstrapper: the Startup scene has registered the cloud, settings and Unity services; the rest of the
// game's services are registered here, in the order their constructors and Init methods look each other up.
public class GymBootstrapper : Bootstrapper
{
    protected override void Awake()
    {
        // The base Awake runs first, so anything it sets up exists before these services are
        // constructed.
        base.Awake();

        var serviceLocator = Singleton<ServiceLocator>.Instance;
        serviceLocator.RegisterService(new AnalyticsService());
        serviceLocator.RegisterService(new WindowService());
        serviceLocator.RegisterService(new CoinsService());
        serviceLocator.RegisterService(new GemsService());
        serviceLocator.RegisterService(new CrownsService());
        serviceLocator.RegisterService(new LevelXP());
        serviceLocator.RegisterService(new AscensionService());
        serviceLocator.RegisterService(new GemsPopupService());
        serviceLocator.RegisterService(new PurchaseService());
        serviceLocator.RegisterService(new SoundService());
        serviceLocator.RegisterService(new FlyingTextService());
        serviceLocator.RegisterService(new Tutorial.UriInterpreter());
        serviceLocator.RegisterService(new Tutorial.TutorialProgressService());
        // The constructor argument is passed through unchanged.
        serviceLocator.RegisterService(new CollisionService(1));
        serviceLocator.RegisterService(new FloorService());
        serviceLocator.RegisterService(new FloorHighlighter());
        serviceLocator.RegisterService(new Gym());
        serviceLocator.RegisterService(new WallService());
        serviceLocator.RegisterService(new DecorationService());
        serviceLocator.RegisterService(new NameService());
        serviceLocator.RegisterService(new CameraTrackingService());
        serviceLocator.RegisterService(new EvolvableTracker());
        serviceLocator.RegisterService(new ConsumableTracker());
        serviceLocator.RegisterService(new RegularHistory());
        serviceLocator.RegisterService(new RunnerService());
        serviceLocator.RegisterService(new Staff());
        serviceLocator.RegisterService(new CloudMessageService());
        serviceLocator.RegisterService(new Competitions());
        serviceLocator.RegisterService(new Minigames.MinigamesService());
        serviceLocator.RegisterService(new EntitySelection.EntitySelectionService());
        // Kept in a local because the same instance is registered as a service and also handed to
        // the InputReceiver as a pinch handler. Lookups and pinch gestures therefore reach one
        // object.
        var rotateInputModule = new RotateInputModule();
        serviceLocator.RegisterService(rotateInputModule);
        // These modules handle input that hits no scene object: holding still, dragging the
        // camera, clicking for the go-to action, and pinching to zoom or rotate.
        serviceLocator.RegisterService(new InputReceiver(new InputReceiverSettings
        {
            StationaryNonObjects = new List<IHoldPointerStationary> { new InputCleanUpModule() },
            DraggableNonObjects = new List<IDraggable> { new CameraDragInputModule(true) },
            ClickableNonObjects = new List<IClickable> { new RegularGoToInputModule() },
            PinchableNonObjects = new List<IPinchable> { new ZoomInputModule(), rotateInputModule }
        }));
        serviceLocator.RegisterService(new InAppPurchaseService());
        serviceLocator.RegisterService(new OfflineService());
        serviceLocator.RegisterService(new ImportantAutosave());
        serviceLocator.RegisterService(new DotHighlightService());
        serviceLocator.RegisterService(new QuestService());
        serviceLocator.RegisterService(new PlayerTasksService());
    }
}
