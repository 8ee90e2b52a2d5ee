/// <summary>
/// Marks objects as destroyed and tears down hierarchies. Destroyed sets _isDestroyed and removes
/// only the given component, either immediately or at frame end. DestroyAll walks the children
/// first, flags each DestroyBase it finds, then destroys every game object.
/// </summary>
public class DestroyBase : FixedUpdateBase
{
	protected bool _isDestroyed;

    public virtual void Destroyed(UnityEngine.Component comp, bool isImmediate)
    {
        _isDestroyed = true;

        if (comp == null)
        {
            return;
        }

        if (isImmediate == true)
        {
            UnityEngine.Object.DestroyImmediate(comp);
        }
        else
        {
            UnityEngine.Object.Destroy(comp);
        }
    }

    protected void DirectDestroyAll(UnityEngine.Transform tf)
    {
        // Object.Destroy is deferred to frame end, so the children stay in place while they are
        // iterated.
        foreach (UnityEngine.Transform tr in tf)
        {
            DirectDestroyAll(tr);
        }
        try
        {
            tf.GetComponent<DestroyBase>().Destroyed(null, false);
        }
        catch {}

        UnityEngine.Object.Destroy(tf.gameObject);
    }

    public void DestroyAll()
    {
        UnityEngine.Transform tf = transform;
        if (tf != null)
        {
            DirectDestroyAll(tf);
        }
        else
        {
            UnityEngine.MonoBehaviour.print("Cant Destroy ! Tf = null!!");
        }
    }
}
