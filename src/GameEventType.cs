/*
 * The kinds of events sent through GameEventManager; GameLogic emits PieceCleared,
 * UserActionFinished, CascadeFinished and GameActionFinished.
 */
using System;

public enum GameEventType
{
    ResetGame,
    LevelStarted,
    LevelCompleted,
    LevelFailed,
    LevelEnd,
    /// <summary>
    /// Obsolete, so any use of it draws a warning.
    /// </summary>
    [Obsolete]
    HighscoreInLevel,
    UserActionFinished,
    GameActionFinished,
    CascadeFinished,
    TutorialStarted,
    TutorialFinished,
    KeySent,
    LifeSent,
    TournamentLifeSent,
    PieceCleared
}
