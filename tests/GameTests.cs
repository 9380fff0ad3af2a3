/*
 * Plays the menu and level scenes frame by frame through Play's helpers and checks what a player
 * would see and hear. Load builds a scene, Key presses a key and then runs frames for some
 * seconds, Said searches the console output, and Lay swaps in the pieces a test needs. Played
 * sounds and cutscene lines are checked as text in that output.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.Tilemaps;
using Xunit;
using static ChessCalculations.ChessTypes;
using static Play;

// The hero starts on (0,4) of a 10x8 board; Lay leaves only the pieces whose moves a test needs.
public class GameTests
{
    /// <summary>
    /// Finds an AudioSource whose object is named after the clip, or null if there is none.
    /// </summary>
    static AudioSource Playing(string clip) => (AudioSource)Object.FindObjectsByType(typeof(AudioSource), FindObjectsSortMode.None)
        .FirstOrDefault(x => ((AudioSource)x).gameObject.name == clip);

    [Fact]
    public void PlayShowsTheEnterCutsceneThenLoadsTheLevel()
    {
        Load("Menu");
        // Seven seconds cover the enter cutscene: by then the buttons are disabled and no level is
        // loaded yet. One more second loads it.
        Key('1', 7);
        Assert.All(Host.Buttons(), x => Assert.False(x.interactable));
        Assert.All(Scenes.Enter, x => Assert.True(Said(x.text)));
        Assert.True(Said("♪ HeroLeaves"));
        Assert.Null(Find<MapManager>());
        Run(1);
        Assert.NotNull(Find<MapManager>());
    }

    [Fact]
    public void ExitQuitsAfterTheFade()
    {
        Load("Menu");
        bool quit = false;
        Application.quitting += () => quit = true;
        Key('2', 1.5f);
        Assert.All(Host.Buttons(), x => Assert.False(x.interactable));
        Assert.False(quit);
        Run(1);
        Assert.True(quit);
    }

    [Fact]
    public void MenuBackgroundWavesAlongTheDiagonals()
    {
        Load("Menu");
        float Alpha(int x, int y) => Find<Tilemap>().GetColor(new Vector3Int(x, y, 0)).a;
        var first = Alpha(0, 0);
        // Each check comes before its frame, 60 frames in all, and i % 16 and i % 6 sample cells
        // across a 16 by 6 area.
        for (int i = 0; i < 60; i++, Run(Dt)) Assert.InRange(Alpha(i % 16, i % 6), .3f, 1);
        Assert.NotEqual(first, Alpha(0, 0));
        // (1,0) and (0,1) lie on the same diagonal, x + y = 1, so they must match, while (0,0)
        // must differ.
        Assert.NotEqual(Alpha(0, 0), Alpha(1, 0));
        Assert.Equal(Alpha(1, 0), Alpha(0, 1));
    }

    [Fact]
    public void LevelStartsWithTheArmiesLaidAndTheirStartTurnsPlayed()
    {
        Load("Level", startTurns: 0);
        var map = Find<MapManager>().getBoard().map;
        for (int x = 0; x < 10; x++)
        {
            // With no start turns played, side false holds rows 0 and 1 and side true holds rows 6
            // and 7, with pawns on the inner rows and types above Pawn on the back rows.
            Assert.True(map[x, 1].type == Pawn && map[x, 6].type == Pawn && map[x, 0].type > Pawn && map[x, 7].type > Pawn);
            Assert.True(!map[x, 0].side && !map[x, 1].side && map[x, 6].side && map[x, 7].side);
        }
        Assert.Equal(new Vector3(0, 4, 0), Find<PlayerBehaviour>().transform.position);

        // Start turns may already bring a piece onto the hero, so the hero is not looked at here.
        Load("Level");
        Assert.Equal(2, Find<LevelManager>().turnIndex);
        Assert.True(Said("♪ HeroComeOn"));
        Assert.NotNull(Find<Tilemap>().GetTile(new Vector3Int(9, 7, 0)));
    }

    [Fact]
    public void AStepMovesTheHeroOneCellAndOneEnemyTurnFollows()
    {
        Load("Level", startTurns: 0);
        Lay((false, Pawn, 2, 1));
        // After this second the hero is still on (0,4), despite the step left off the board and
        // the 'w' followed by 'd' with no frame between.
        Key('a', 1);
        Host.Press('w');
        Key('d', 1);
        Assert.Equal(new Vector2Int(0, 4), HeroCell());

        // Only after these presses is the hero on (1,4). One enemy turn has been played, in which
        // the false pawn stepped from (2,1) to (2,2).
        Key('d', .5f);
        Key('d', 3);
        Assert.Equal(new Vector2Int(1, 4), HeroCell());
        Assert.Equal(1, Find<LevelManager>().turnIndex);
        Assert.Equal(Pawn, Find<MapManager>().getBoard().map[2, 2].type);
        Assert.True(Said("♪ HeroMoves0"));
    }

    [Fact]
    public void ACapturedPieceDiesAndIsGone()
    {
        Load("Level", startTurns: 0);
        Lay((false, Pawn, 2, 1), (true, Pawn, 3, 2));
        // After the hero's step, the false pawn takes the true one diagonally on (3,2), so one
        // piece is left on that cell.
        Key('d', 3.5f);
        Assert.True(Said("♪ EnemyDeath"));
        Assert.Equal(new Vector3(3, 2, 0), Assert.Single(Pieces()).position);
    }

    [Fact]
    public void TheFloorFallsUnderAHeroWhoLingersAndUnderPieces()
    {
        Load("Level", startTurns: 0, floorGrace: 0);
        // White's pawn falls on turn 2, when it could take the pawn that black brought to (1,2).
        Lay((false, Pawn, 0, 1), (true, Pawn, 0, 2), (true, Pawn, 1, 3));
        var level = Find<LevelManager>();
        for (int i = 0; i < 8 && !Said("FallingDeath"); i++) Key("ws"[i % 2], 2.5f);
        Assert.True(Said("♪ FallingDeath"));
        // The fall comes with turnIndex at 6, when the hero and every piece are gone; two seconds
        // later a new level is loaded.
        Assert.Equal(6, level.turnIndex);
        Assert.Null(Find<PlayerBehaviour>());
        Assert.Empty(Pieces());
        Run(2);
        Assert.NotSame(level, Find<LevelManager>());
    }

    [Fact]
    public void TheHeroDiesOnAPiecesCellAndTheDeathSoundOutlivesTheReload()
    {
        Load("Level", startTurns: 0);
        Lay((true, Pawn, 1, 4));
        Key('d', 1);
        Assert.True(Said("♪ HeroDeath"));
        Assert.False(Said("disposed"));
        Assert.Null(Find<PlayerBehaviour>());

        // Here the pawn steps onto the cell that the hero has just reached.
        Load("Level", startTurns: 0);
        Lay((false, Pawn, 1, 3));
        var level = Find<LevelManager>();
        Key('d', 5);
        Assert.True(Said("♪ HeroDeath"));
        Assert.False(Said("disposed"));
        Assert.NotSame(level, Find<LevelManager>());
        var sound = Playing("HeroDeath");
        Assert.NotNull(sound);
        Run(1);
        // A destroyed Unity object equals null only through its overloaded ==, which Assert.Null
        // does not use.
        Assert.True(sound == null);
    }

    [Fact]
    public void PanicShowsWhileEnoughPiecesCanReachTheHerosCell()
    {
        Load("Level", startTurns: 0);
        // Two black rooks, which keep still on white's turn, reach (1,4).
        Lay((true, Rook, 1, 0), (true, Rook, 5, 4));
        var panic = Find<PlayerBehaviour>().transform.GetChild(0).gameObject;
        var camera = Find<CameraController>();
        Key('d', 2.5f);
        Assert.True(panic.activeInHierarchy);
        Assert.Equal(2f, Get(camera, "intensity"));

        // Under panic a step may turn back or come to nothing: step until a turn is played.
        Lay();
        var level = Find<LevelManager>();
        for (int i = 0; i < 20 && level.turnIndex < 2; i++) Key('d', 2.5f);
        Assert.False(panic.activeInHierarchy);
        Assert.Equal(1f, Get(camera, "intensity"));
    }

    [Fact]
    public void ReachingTheLastColumnPlaysTheEndAndLoadsTheMenu()
    {
        Load("Level", startTurns: 0);
        Lay();
        Find<PlayerBehaviour>().transform.position = new Vector3(8, 4, 0);
        Key('d', 12);
        Assert.True(Said("♪ HeroLeaves"));
        Assert.All(Scenes.End, x => Assert.True(Said(x.text)));
        Assert.NotNull(Find<MenuManager>());
    }

    [Fact]
    public void TheLevelsMenuButtonGoesBackToTheMenu()
    {
        Load("Level", startTurns: 0);
        Key('1', 3.5f);
        Assert.NotNull(Find<MenuManager>());
    }

    [Fact]
    public void LightWandersAndTheCameraShakesWithoutJumps()
    {
        Load("Level", startTurns: 0);
        var light = Find<Light2D>();
        var camera = Find<CameraController>();
        var start = new Vector3(5, 4, -10);
        var intensities = new HashSet<float>();
        // 300 frames at Dt make five seconds. Over them the light stays in range and takes more
        // than 100 distinct values, and the camera stays within .15 of its start on x and y.
        for (int i = 0; i < 300; i++, Run(Dt))
        {
            Assert.InRange(light.intensity, .6f, 1);
            intensities.Add(light.intensity);
            var offset = camera.transform.position - start;
            Assert.True(System.Math.Abs(offset.x) <= .15f && System.Math.Abs(offset.y) <= .15f);
        }
        Assert.True(intensities.Count > 100);

        var before = camera.transform.position;
        Assert.NotEqual(start, before);
        // A frame of zero length after the intensity rises must leave the camera where it was, so
        // a change of intensity causes no jump.
        camera.UpdateIntensity(5);
        Host.Frame(0);
        Assert.Equal(before, camera.transform.position);
    }

    [Fact]
    public void OnValidateReportsBadSettingsAndOtherwiseLaysTheTurnZeroBoard()
    {
        // Three turns with no grace have felled (0,0), (1,0) and (0,1).
        Load("Level", startTurns: 3, floorGrace: 0);
        var map = Find<MapManager>();
        var board = Find<Tilemap>();
        // A width of 0 is reported, and the board is left as it was, with (0,0) still fallen and
        // (5,5) still standing.
        Set(map, "_size", new Vector2Int(0, 8));
        map.OnValidate();
        Assert.True(Said("Error: MapManager: Haven`t correct settings"));
        Assert.Null(board.GetTile(new Vector3Int(0, 0, 0)));
        Assert.NotNull(board.GetTile(new Vector3Int(5, 5, 0)));

        // With a valid size the board is laid again as at turn zero: (0,0) comes back, and
        // neighbouring tiles alternate between white and black.
        Set(map, "_size", Scenes.BoardSize);
        map.OnValidate();
        Assert.Equal(". white", board.GetTile(new Vector3Int(0, 0, 0)).name);
        Assert.Equal(": black", board.GetTile(new Vector3Int(1, 0, 0)).name);
    }

    [Fact]
    public void UnknownCutscenesAndSoundsAreReportedAndTheGameGoesOn()
    {
        Load("Level", startTurns: 0);
        Set(Find<CutsceneSystem>(), "_cutscenes", new CutsceneData[0]);
        SoundsManager.Instance.Play("Nothing");
        SoundsManager.Instance.PlayPersistent("Nothing");
        LevelManager.Finished();
        Run(3.5f);
        Assert.True(Said("Error: SoundsManager: No sound Nothing"));
        Assert.True(Said("Error: CutsceneSystem: No cutscene End"));
        // Neither call with an unknown name leaves an AudioSource behind, and the menu still
        // loads.
        Assert.Null(Playing("Nothing"));
        Assert.NotNull(Find<MenuManager>());
    }
}
