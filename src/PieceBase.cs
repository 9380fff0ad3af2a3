/*
 * A board piece. It sizes and offsets its sprite from PieceData, animates moves with a random move
 * sound, removes itself on death, and kills the player on trigger contact.
 */
using Cysharp.Threading.Tasks;
using UnityAdditional;
using UnityEngine;

public class PieceBase : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer _SR;
    
    [SerializeField]
    private PieceData _data;
    public PieceData data { get => _data; }

    private void Awake()
    {
        if (!_SR) _SR = GetComponent<SpriteRenderer>();
    }

    private void Start()
    {
        if (!_SR.sprite) _SR.sprite = _data.Icon;
        _SR.transform.localScale = new Vector3(_data.Size.x, _data.Size.y, 1);
        // Lifts the sprite by half its scaled height, less 0.1, relative to the piece's position.
        _SR.transform.localPosition = new Vector3(0, _data.Size.y * .5f -.1f, 0);
    }
    
    public async UniTask Move(Vector3 to)
    {
        // Picks one of the move sounds 0 to 2, since the upper bound is exclusive.
        SoundsManager.Instance.Play($"EnemyMove{Random.Range(0,3)}");
        // The token cancels the tween if the piece is destroyed mid-move, as happens when it is
        // captured.
        await transform.MoveToAsync(transform.position, to, 1, gameObject.GetCancellationTokenOnDestroy());
    }

    public void Death()
    {
        SoundsManager.Instance.Play("EnemyDeath");
        // Off the board now, as Destroy waits for the frame's end.
        transform.parent = null;
        Destroy(gameObject);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            SoundsManager.Instance.PlayPersistent("HeroDeath");
            collision.transform.GetComponent<PlayerBehaviour>().Death();
        }
    }
}
