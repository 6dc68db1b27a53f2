/*
 * The game's shared enums. ItemType and ItemEffectType are read as numbers from the Json catalogues,
 * and a costType number is cast to ItemType (1 = RMB, 2 = E_COIN); SceneType cycles its first three
 * values with % 3; None is 0 wherever a zeroed field must read as "nothing yet".
 */

public enum ItemType {
	UNKNOWN = -1,
	NONE = 0,
	RMB = 1,
	E_COIN = 2,
	VIGOUR = 3,
	MALE = 4,
	FEMALE = 5,
	IN_GAME = 6,
	START_GAME = 7,
	CHARACTER = 8,
}

public enum ItemEffectType {
	NONE = 0,
	ADD_SCORE = 1,
	ADD_ECOIN = 2,
	FREE_LIFE = 3,
	ENFORCE_FANGDUMIANJU = 4,
	ENFORCE_CHOUMA = 5,
}

public enum SceneType {
	tCity = 0,
	tHutong = 1,
	tReward = 2,
	Unknown = 3,
}

public enum GameLevel {
	Stupid,
	Veasy,
	Easy,
	Normal,
	Hard,
}

public enum PowerUpType {
	None,
	Coin,
	Chouma,
	Fangdumianju,
	Zhangyu,
	Daliwan,
	Adiwang,
	Lvmaozi,
	Tiekucha,
}

public enum OpeningPowerUpType {
	None,
	NULL = None,
	Opening_Sprint,
	Opening_Shield,
}

public enum DirectionInput {
	None,
	Left,
	Right,
	Up,
	Down,
}

public enum ScreenPos {
	Left,
	Right,
}

public enum MotionType {
	Run,
	TurnLeft,
	TurnRight,
	Roll,
	Jump,
	Slide,
	Dead,
	BumpLeft,
	BumpRight,
}
