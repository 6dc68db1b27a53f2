/*
 * Names of the spawn pools and of the pattern entries (prefab names) the runner system looks for:
 * obstacles start with "O_", collectibles with "P_".
 */

public class StringConstUtil {

	public const string ObstaclePoolName = "ObstaclePool";
	public const string PowerupPoolName = "PowerupPool";
	public const string CoinPoolName = "CoinPool";
	public const string BackdropPoolName = "BackdropPool";
	public const string ht_BackdropPoolName = "ht_BackdropPool";
	public const string caihong_BackdropPoolName = "caihong_BackdropPool";

	public const string ObstaclePrefix = "O_";
	public const string PowerupPrefix = "P_";

	public const string FloorName = "Floor";
	public const string CoinName = "P_Coin";
	public const string SpawnerName = "P_Spawner";
	public const string LvmaoziName = "P_Lvmaozi";
	public const string DaliwanName = "P_Daliwan";
}
