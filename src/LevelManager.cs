/*
 * Runs the turn cycle. Each turn rebuilds the floor for the current counter, drops pieces on
 * fallen cells, kills the player if their cell has fallen, asks the chess AI for moves for the
 * side chosen by counter parity, and then applies those moves either instantly or animated. Start
 * fast-forwards _startTurns turns synchronously before play begins. Static helpers handle reload,
 * the menu and the ending sequence.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;

public class LevelManager : MonoBehaviour
{
    [SerializeField]
    private int _startTurns;
    
    [SerializeField]
    private MapManager _mapManager;

    [SerializeField]
    private PlayerBehaviour _player;

    private int _turnCounter;

    public int turnIndex { get => _turnCounter; }

    private void Awake()
    {
        if (!_mapManager) _mapManager = (MapManager)FindFirstObjectByType(typeof(MapManager));
        if (!_player) _player = (PlayerBehaviour)FindFirstObjectByType(typeof(PlayerBehaviour));
    }
    
    private void Start()
    {
        // Silent fast-forward with instant moves and nothing awaited, done before the arrival
        // sound plays.
        NextTurnSync(_startTurns);
        Started();
    }
    
    private ChessCalculations.Move[] NextTurnApply()
    {
        // Floor, falls and AI all use the counter before the increment, so turn n collapses cells
        // for n.
        _mapManager.ReBuildMap(_turnCounter);
        _mapManager.fallSomePieces(_turnCounter);
        if (_mapManager.IsUnderground(_player.transform.position, _turnCounter))
        {
            SoundsManager.Instance.PlayPersistent("FallingDeath");
            _player.Death();
        }
        // The side flag flips with parity: counter 0 passes false and counter 1 passes true.
        var moves = ChessCalculations.SideAI.FindNextTurn(_mapManager.getBoard(), _turnCounter % 2 == 1, 6);
        _turnCounter++;
        return moves;
    }


    public void NextTurnSync()
    {
        var moves = NextTurnApply();
        
        foreach (var move in moves)
            _mapManager.MoveSync(move);
    }

    public async UniTask NextTurnAsync()
    {
        var moves = NextTurnApply();
        
        foreach (var move in moves)
            await _mapManager.MoveAsync(move);
    }

    public void NextTurnSync(int repeat)
    {
        for (int i = 0; i < repeat; i++)
            NextTurnSync();
    }

    public async UniTask NextTurnAsync(int repeat)
    {
        for (int i = 0; i < repeat; i++)
            await NextTurnAsync();
    }

    private static void Started()
    {
        SoundsManager.Instance.Play("HeroComeOn");
    }

    public static void Reload() => SceneTransitionManager.Instance.GoToScene(3, "Level");
    public static void ToMenu() => SceneTransitionManager.Instance.GoToScene(3, "Menu");
    public static async void Finished()
    {
        SoundsManager.Instance.Play("HeroLeaves");
        await CutsceneSystem.Instance.Play("End");
        SceneTransitionManager.Instance.GoToScene(3, "Menu");
    }
}
