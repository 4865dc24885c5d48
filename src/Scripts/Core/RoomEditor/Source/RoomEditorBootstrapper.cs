/*
 * After the base setup, registers the room editor's services: settings, a collision service, a
 * floor highlighter and an input receiver whose only draggable non-object is camera dragging.
 * Awake runs before the Start methods that fetch these services.
 */
using UnityEngine;

namespace RoomEditor
{
    public class RoomEditorBootstrapper : Bootstrapper
	{
		protected override void Awake()
		{
			base.Awake();

			Singleton<ServiceLocator>.Instance.RegisterService(new SettingsService());
			Singleton<ServiceLocator>.Instance.RegisterService(new CollisionService(1));
			Singleton<ServiceLocator>.Instance.RegisterService(new FloorHighlighter());

			var settings = new InputReceiverSettings
			{
				DraggableNonObjects = new System.Collections.Generic.List<IDraggable>
				{
					new CameraDragInputModule()
				}
			};
			
			Singleton<ServiceLocator>.Instance.RegisterService(new InputReceiver(settings));
		}
	}
}
