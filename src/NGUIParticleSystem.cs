/*
 * A UISprite that keeps its child renderers, such as particle systems, drawn in step with its NGUI
 * draw call. A coroutine checks every frame and, when the draw call's render queue changes, copies
 * that queue and the sorting order onto each child renderer.
 */
using System.Collections;
using UnityEngine;

public class NGUIParticleSystem : UISprite
{
    public UIWidget m_target;

    public RenderType m_type;

    public enum RenderType
    {
        FRONT,
        BACK
    }

    UnityEngine.Renderer[] _renderers;
    int _lastQueue = 0;
    int _lastSO;

    IEnumerator Start()
    {
        base.Start();

        _renderers = GetComponentsInChildren<UnityEngine.Renderer>();
        while (true)
        {
            yield return null;

            // The draw call is null until NGUI batches the widget, so checking waits until then.
            if (null == drawCall)
                continue;

            int queue = drawCall.renderQueue;
            if (_lastQueue != queue)
            {
                // The children are fetched again so that renderers added since Start are included.
                _renderers = GetComponentsInChildren<UnityEngine.Renderer>();
                _lastQueue = queue;
                int so = drawCall.sortingOrder;

                foreach (UnityEngine.Renderer r in _renderers)
                {
                    r.material.renderQueue = _lastQueue;
                    r.sortingOrder = so;
                }
            }
        }
    }
}
