// Finds the shared game components for the objects that a pool spawns.
public static class ComponentUtil {

	public static GameManager GetGameManager() {
		return GameManager.instance;
	}
}
