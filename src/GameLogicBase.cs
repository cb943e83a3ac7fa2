/*
 * Contract for game modes: setup at a level, per-frame update, level query, environment-change
 * notification.
 */
using UnityEngine;

public abstract class GameLogicBase
{
    public abstract void Setup(GameMain gameMain, GameContent gameContent, int level);
    public abstract void Update();
    public abstract int GetLevel();
    public abstract void OnUpdatedEnvironment(int environmentId);
}
