/*
 * Grid-stepping player. Each press on a single axis moves one cell, triggers an animated enemy
 * turn and waits a second. After that the level either ends at the finish column, or panic is
 * recomputed from how many attacks cover the landing cell. Panic above a threshold randomises the
 * step direction and shows an indicator, and its value also drives camera shake and the footstep
 * sound. _isMoving blocks input for the whole sequence.
 */
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using UnityAdditional;
using UnityEngine;

public class PlayerBehaviour : MonoBehaviour
{
    /// <summary>
    /// Animator direction index per unit step; only these four vectors can reach the lookup.
    /// </summary>
    private static readonly Dictionary<Vector2Int, int> animDirByVector = new Dictionary<Vector2Int, int>
        {
            [new Vector2Int(0,-1)] = 0,
            [new Vector2Int(-1,0)] = 1,
            [new Vector2Int(0,1)] = 2,
            [new Vector2Int(1,0)] = 3
        };

    [SerializeField]
    private float
        _panicThreshold,
        _panicKoef;
    
    [SerializeField]
    private GameObject _onPanic;

    [SerializeField]
    private Animator _mainAnimator;

    [SerializeField]
    private CameraController _cameraController;
    
    [SerializeField]
    private LevelManager _levelManager;

    [SerializeField]
    private MapManager _mapManager;

    public bool
        _isMoving;

    private bool _underPanic;
    private float _panic;

    private void Awake()
    {
        if (!_onPanic) _onPanic = transform.GetChild(0).gameObject;
        if (!_mainAnimator) _mainAnimator = GetComponent<Animator>();
        if (!_cameraController) _cameraController = (CameraController)FindFirstObjectByType(typeof(CameraController));
        if (!_mapManager) _mapManager = (MapManager)FindFirstObjectByType(typeof(MapManager));
        if (!_levelManager) _levelManager = (LevelManager)FindFirstObjectByType(typeof(LevelManager));
    }

    private void Start()
    {
        // Snaps the start position to its cell's origin so that later whole-unit steps stay
        // aligned with the grid.
        transform.position = _mapManager.CellToWorld(_mapManager.WorldToCell(transform.position)) ;
    }

    private void Update()
    {
        if (_isMoving) return;

        float horizontal = Input.GetAxisRaw("Horizontal");
        float vertical = Input.GetAxisRaw("Vertical");

        // XOR admits only a pure horizontal or a pure vertical press, never a diagonal or no
        // press.
        if (horizontal != 0 ^ vertical != 0)
        {
            // Under panic the step is multiplied by -1, 0 or 1, so it is reversed, cancelled or
            // kept; a zero step is rejected below.
            var dir = new Vector2Int(Mathf.RoundToInt(horizontal), Mathf.RoundToInt(vertical)) * (_underPanic? Random.Range(-1,2) : 1);
            var newpos = transform.position + new Vector3(dir.x, dir.y, 0);

            if (dir != Vector2Int.zero && _mapManager.IsInside(newpos))
            {
                _mainAnimator.SetInteger("direction", animDirByVector[dir]);
                Move(newpos);
            }
        }
    }

    private void UpdatePanic(float panic)
    {
        _panic = panic;
        _underPanic = _panic > _panicThreshold;
        _onPanic.SetActive(_underPanic);
        _cameraController.UpdateIntensity(panic);
    }

    public async UniTask Move(Vector3 to)
    {
        _isMoving = true;
        // Panic 2.7 floors to 2 and picks HeroMoves2; values are clamped to the range 0 to 5.
        SoundsManager.Instance.Play($"HeroMoves{Mathf.Clamp(Mathf.FloorToInt(_panic),0,5)}");
        _mainAnimator.SetBool("move", true);
        var destroyToken = gameObject.GetCancellationTokenOnDestroy();
        await transform.MoveToAsync(transform.position, to, 1, destroyToken);
        _mainAnimator.SetBool("move", false);
        await _levelManager.NextTurnAsync(1);
        await UniTask.Delay(1000, cancellationToken: destroyToken);
        if (_mapManager.IsFinish(transform.position))
        {
            LevelManager.Finished();
        }
        else
        {
            // The attack count is at least 1, so panic never drops below _panicKoef: 3 attackers
            // with a koef of 0.5 give 1.5. On finish _isMoving stays true, which keeps input
            // blocked through the ending.
            UpdatePanic(Mathf.Max(1,_mapManager.getBoard().ReturnCellAttackCount(_mapManager.WorldToCell(to))) * _panicKoef);
            _isMoving = false;
        }
    }

    public void Death()
    {
        Destroy(gameObject);
        LevelManager.Reload();
    }
}
