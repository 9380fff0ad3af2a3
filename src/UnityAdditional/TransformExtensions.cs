using System.Threading;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace UnityAdditional
{
    public static class TransformExtensions
    {
        /// <summary>
        /// The direct children as an array, so it stays valid while some of them are destroyed.
        /// </summary>
        public static Transform[] getChilds(this Transform transform)
        {
            var childs = new Transform[transform.childCount];
            for (int i = 0; i < childs.Length; i++)
                childs[i] = transform.GetChild(i);
            return childs;
        }

        /// <summary>
        /// Moves a step each frame over seconds of game time and ends exactly on to. A cancelled
        /// token, such as that of a destroyed object, stops it there and ends its caller.
        /// </summary>
        public static async UniTask MoveToAsync(this Transform transform, Vector3 from, Vector3 to, float seconds, CancellationToken token)
        {
            float start = Time.time;
            while (Time.time - start < seconds)
            {
                transform.position = Vector3.Lerp(from, to, (Time.time - start) / seconds);
                await UniTask.Yield();
                token.ThrowIfCancellationRequested();
            }
            transform.position = to;
        }
    }
}
