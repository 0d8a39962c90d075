/*
 * A prop that, when touched by anything outside the fail-check layer, shows and restarts its
 * shexian animation, hits blocks in its row through the scene and plays its hit sound. The
 * animator is looked up once at load and kept hidden until the first touch. It is hidden again
 * when the prop is destroyed. A touch from the fail-check layer destroys the prop, and each row
 * update lowers _propExist first.
 */
using UnityEngine;

public class RaycastPropR : BaseProp
{
    private Animator _animator;
    public RaycastPropR(int row, int column, GamingScene scene)
        : base(10012, row, column, MyDefine.RaycastPropR, scene)
    {

    }

    protected override void InitGameObject()
    {
        base.InitGameObject();
        if (loadGameobject != null)
        {
            // Inactive children are searched as well, so the hidden beam node is found; only the
            // first node named shexian is kept.
            Transform[] ts = loadGameobject.transform.GetComponentsInChildren<Transform>(true);
            for (int i = 0; i < ts.Length; ++i)
            {
                if (ts[i].gameObject.name == "shexian")
                {
                    _animator = ts[i].GetComponent<Animator>();
                    if (_animator != null)
                    {
                        _animator.gameObject.SetActive(false);
                    }
                    break;
                }
            }
        }
    }

    protected override void OnTriggerEnter2D(Collider2D other)
    {
        base.OnTriggerEnter2D(other);
        if (other.gameObject.layer != MyDefine.LayerFailCheck)
        {
            _isTouch = true;
            if (_animator != null)
            {
                if (!_animator.gameObject.activeSelf)
                {
                    _animator.gameObject.SetActive(true);
                }
                // Playing from time 0 restarts the beam on every touch.
                _animator.Play("shexian", 0, 0);
            }

            ownerScene.HitBlocksByRow(row);

            WEntry.instance.GetManager<WAudioManager>().Play(_rowData.hitaudio);
            if (_scaleCount < 0)
            {
                _scaleCount = 3;
            }
        }
        else
        {
            DoDestroy();
        }
    }

    public override void DoDestroy()
    {
        if (_animator != null)
        {
            _animator.gameObject.SetActive(false);
        }
        base.DoDestroy();
    }

    public override void UpdateRowState()
    {
        _propExist--;
        base.UpdateRowState();
    }
}
