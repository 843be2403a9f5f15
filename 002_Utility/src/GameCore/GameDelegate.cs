/*
 * Action and function delegates; ScreenManager stores a GameAction to run once a screen change
 * completes.
 */
namespace Holoville.GameCore
{
    public delegate void GameAction();
    public delegate void GameAction<in T>(T t);
    public delegate void GameAction<in T1, in T2>(T1 t1, T2 t2);
    public delegate void GameAction<in T1, in T2, in T3>(T1 t1, T2 t2, T3 t3);

    public delegate T GameFunc<out T>();
}
