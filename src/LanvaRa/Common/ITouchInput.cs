/*
 * Touch input contract covering down, drag and up positions; drag also receives an offset and an
 * over-board callback.
 */
using UnityEngine;

namespace LanvaRa.Common
{
    public interface ITouchInput
    {
        void OnTouchDown(Vector3 pos);

        void OnTouchDrag(Vector3 pos, Vector3 offset, System.Action onDragOverBoard);

        void OnTouchUp(Vector3 pos);
    }
}
