namespace Assets.Scripts.Game.Core
{
    //游戏状态
    public enum GameState
    {
        None,
        Run,
        GameOver
    }

    //界面状态
    public enum ScreenState
    {
        Menu,
        Main
    }

    //线的类型: One 直道, Two 弯道
    public enum LineType
    {
        One,
        Two
    }
}
