/// <summary>
/// Declares the enums that the game's managers share. Pages, ListTypes and GameModes name screens,
/// store lists and play modes, while PrizeTypes and AudioType are read by the prize wheel and the
/// sound calls. Each value is passed by name between classes.
/// </summary>
public enum Pages
{
    Home,
    Balls,
    Game,
    GameOver,
    Rooms,
    MultiPlayer,
    Pause
}
public enum ListTypes
{
    Coin,
    Ticket,
    Free
}
public enum AlertTypes
{
    None,
    Info,
    Warning,
    Stop,
    Congrats
}
public enum MessageBoxTypes
{
    None,
    OkCancel,
    YesNo,
    OnlyOk,
    OnlyCancel,
	Wait
}
public enum TrailTypes
{
    None,
    WhiteTrail,
    YellowTrail,
    RedTrail,
    BlueTrail,
    WhiteParticle,
    YellowParticle,
    RedParticle,
    BlueParticle,
    GreenParticle,
    RedStars,
    BlueStars
}
/// <summary>
/// WheelManager shows Coin and Ticket amounts as numbers, and localizes every other member by its
/// name via ToString, so renaming a member changes its lookup key.
/// </summary>
public enum PrizeTypes
{
    Coin,
    Ticket,
    FreeBall,
    PrizeWheel,
    Badge
}
public enum GameEvents
{
	Kick,
	Goal,
    GoalPost,
    Stopper,
    Out
}
public enum BonusTypes
{
    Coin
}
public enum GameModes
{
    Single,
    Multi,
    Duello
}
/// <summary>
/// Each member is passed to SoundManager.PlayFromPool to choose which sound plays.
/// </summary>
public enum AudioType
{
    UI_BUTTON,
    UI_BACK,
    UI_PURCHASE,
    UI_SUPRISE,
	UI_COIN_CHARGING,
    UI_WARNING,
    UI_STOP,
    UI_POPUP,
    BONUS,
    GOAL,
    GOALPOST,
    MISS,
	DUDUKSTART,
	DUDUKEND,
	FILE,
	GAME_LOST,
	GAME_OVER,
	BEST_SCORE,
	DAILY_SCORE,
	WHEEL,
	WIN_NORMAL,
	WIN_BIG,
	WIN_MEGA,
	WIN_CAR,
	SHOOT,
	CHEERS,
	WOWCHEERS,
	FIREWORKS,
	STOPPER,
	DUDUKSHORT,
	STAR_IN,
	STAR_OUT
}
