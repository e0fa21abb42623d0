/*
 * Sets up the Zenject container for the scene: data managers, scriptable collections, singletons
 * for sound, sharing, popups, screens, cabins, the train and the world, and transient factories
 * for reusable prefabs. InstallBindings runs the common bindings and then the screen, cabin and
 * world-object groups.
 */
using UnityEngine;
using Zenject;
using Dordevel.UI;

public class InjectionInstaller : MonoInstaller
{
	/// <summary>
	/// Must be assigned in the inspector, because the screen bindings parent their prefab instances
	/// under its transform.
	/// </summary>
	public GameObject ScreensParent;

	public Camera MainCamera;

	public override void InstallBindings()
	{
		// AsSingle gives one shared instance per container to every class that injects these
		// types.
		Container.Bind<PlayerData>().To<PlayerData>().AsSingle();
		Container.Bind<IDataManager>().To<PlayerPrefsDataManager>().AsSingle();
		Container.Bind<IStaticDataManager>().To<ConstStaticDataManager>().AsSingle();
		// Binds the scene camera assigned in the inspector rather than creating a new one.
		Container.Bind<Camera>().FromInstance(MainCamera).AsSingle();

		// FromResource loads the named asset from a Resources folder, so these names must match
		// asset names there.
		Container.Bind<TrainCollection>().FromResource("TrainCollection").AsSingle();
		Container.Bind<ObjectCollection>().FromResource("ObjectCollection").AsSingle();
		Container.Bind<RollercoasterCollection>().FromResource("RollercoasterCollection").AsSingle();
        Container.Bind<CitiesCollection>().FromResource("CitiesCollection").AsSingle();
		
		// NonLazy creates the sound manager during install even if nothing injects it.
		Container.Bind<SoundManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
		Container.Bind<Dordevel.ShareController>().FromNewComponentOnNewGameObject()
            .AsSingle();

        Container.Bind<PopupController>().FromComponentInNewPrefabResource("Prefabs/UI/Popup")
            .AsSingle();
        
        BindScreens();
        BindCabins();
        BindWorldObjects();
        
        // WithGameObjectName names the new GameObject that holds the component in the hierarchy.
        Container.Bind<TrainController>().FromNewComponentOnNewGameObject().WithGameObjectName("TrainController").AsSingle();
        // Classes that ask for IWorldController receive the RollercoasterController component.
        Container.Bind<IWorldController>().To<RollercoasterController>().FromNewComponentOnNewGameObject().WithGameObjectName("WorldController")
            .AsSingle();

        Container.Bind<RainController>().FromComponentInNewPrefabResource("Prefabs/Rain").WithGameObjectName("Rain").AsSingle();
	}

	private void BindScreens()
	{
			// Created during install because of NonLazy, even if nothing injects it.
			Container.Bind<ScreenController>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();

			// Injection points asking for IScreen with the id FirstScreen get the MainMenuScreen
			// prefab component.
			Container.Bind<IScreen>().WithId("FirstScreen").FromComponentInNewPrefabResource("Prefabs/UI/Screens/MainMenuScreen")
				.UnderTransform(ScreensParent.transform).AsSingle();

			Container.Bind<MainMenuScreen>().FromComponentInNewPrefabResource("Prefabs/UI/Screens/MainMenuScreen")
				.UnderTransform(ScreensParent.transform).AsSingle();

			Container.Bind<ChooseTrainScreen>().FromComponentInNewPrefabResource("Prefabs/UI/Screens/ChooseTrainScreen")
				.UnderTransform(ScreensParent.transform).AsSingle();

			Container.Bind<TrainInfoScreen>().FromComponentInNewPrefabResource("Prefabs/UI/Screens/TrainInfoScreen")
				.UnderTransform(ScreensParent.transform).AsSingle();

			Container.Bind<GameScreen>().FromComponentInNewPrefabResource("Prefabs/UI/Screens/GameScreen")
				.UnderTransform(ScreensParent.transform).AsSingle();

            Container.Bind<MapScreen>().FromComponentInNewPrefabResource("Prefabs/UI/Screens/MapScreen")
                .UnderTransform(ScreensParent.transform).AsSingle();


            // AsTransient creates a new prefab instance for each resolve, so each city, way or
            // train entry gets its own controller.
            Container.Bind<CityInfoController>().FromComponentInNewPrefabResource("Prefabs/UI/CityInfo").AsTransient();

            Container.Bind<WayController>().FromComponentInNewPrefabResource("Prefabs/UI/Way").AsTransient();

            Container.Bind<TrainInfoController>().FromComponentInNewPrefabResource("Prefabs/UI/TrainInfo").AsTransient();

    }

    private void BindCabins()
	{
			// All three cabins share the CabinController type, so an injection point picks one by
			// id, such as Train1.
			Container.Bind<CabinController>().WithId("Train1").FromComponentInNewPrefabResource("Prefabs/UI/Train1Cabin")
				.AsSingle();

			Container.Bind<CabinController>().WithId("Train2").FromComponentInNewPrefabResource("Prefabs/UI/Train2Cabin")
				.AsSingle();

			Container.Bind<CabinController>().WithId("Train3").FromComponentInNewPrefabResource("Prefabs/UI/Train3Cabin")
				.AsSingle();
        
	}

	private void BindWorldObjects()
	{
		// One shared pool per element type.
		Container.Bind<GOStack<LandTileController>>().To<GOStack<LandTileController>>().AsSingle();
		Container.Bind<GOStack<WorldObjectController>>().To<GOStack<WorldObjectController>>().AsSingle();
		
		// Transient, so each resolve creates a new tile or object from the prefab.
		Container.Bind<LandTileController>().FromComponentInNewPrefabResource("Prefabs/LandTile").AsTransient();
		Container.Bind<WorldObjectController>().FromComponentInNewPrefabResource("Prefabs/LandObject").AsTransient();
	}
}
