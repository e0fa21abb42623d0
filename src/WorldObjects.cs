/*
 * Declares types with empty bodies: two interfaces, each implemented once here, two
 * ScriptableObject classes, four MonoBehaviours (one of them the IWorldController) and a plain
 * generic class.
 */
using UnityEngine;

// Bound by InjectionInstaller; nothing calls a member of these.
public interface IStaticDataManager { }

public class ConstStaticDataManager : IStaticDataManager { }

public class ObjectCollection : ScriptableObject { }

public class RollercoasterCollection : ScriptableObject { }

public interface IWorldController { }

public class RollercoasterController : MonoBehaviour, IWorldController { }

public class RainController : MonoBehaviour { }

public class GOStack<T> { }

public class LandTileController : MonoBehaviour { }

public class WorldObjectController : MonoBehaviour { }
