/*
 * Loads an aiming-line object from the sheet row that matches the key, and keeps its LineRenderer
 * and the child sprite named "arrow_sprite". ShowMySelf turns the line to an angle and sizes that
 * tiled sprite, shortening it at the first wall the ray meets. ShowMySelf leaves the length alone
 * while no such sprite was found. DoDestroy clears the references and restores activity and
 * rotation before the base teardown.
 */
using UnityEngine;
using System;

public class ArrowLine : BounceEntity
{
    private ArrowlineRowData _rowData;
    private SpriteRenderer _lineSpriteRenderer;
    private LineRenderer _lineRenderer;
    private double _maxDistance;

    public ArrowLine(int key, GamingScene scene) : base(0, 0, scene)
    {
        // When the key has no row, nothing is loaded and the constructor only computes the screen
        // diagonal.
        _rowData = WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<ArrowlineSheetData>(string.Empty).GetRowData(key);
        if(_rowData != null)
        {
            LoadGameObject(_rowData.resPath, false);
        }
        // 屏幕对角线距离
        _maxDistance = Math.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height);
        Debug.Log("_maxDistance = "+_maxDistance);
    }

    protected override void InitGameObject()
    {
        base.InitGameObject();
        if(loadGameobject != null)
        {
            // Turning by -90 degrees about z maps the object's local +y onto the parent's +x. That
            // is the direction ShowMySelf treats as angle 0, and it is the axis along which size.y
            // lengthens the sprite.
            loadGameobject.transform.localEulerAngles = new Vector3(0, 0, -90);
            _lineRenderer = loadGameobject.GetComponent<LineRenderer>();
            SpriteRenderer[] spriteRenderers = loadGameobject.GetComponentsInChildren<SpriteRenderer>();
            // If several children share the name, the loop keeps the last one found.
            for(int i = 0; i < spriteRenderers.Length; i++)
            {
                if(spriteRenderers[i].gameObject.name == "arrow_sprite")
                {
                    _lineSpriteRenderer = spriteRenderers[i];
                }
            }
            if(_lineSpriteRenderer != null)
            {
                // In Tiled mode, setting size repeats the sprite along the new length instead of
                // stretching it, which is what ShowMySelf relies on.
                _lineSpriteRenderer.drawMode = SpriteDrawMode.Tiled;
                _lineSpriteRenderer.transform.localPosition = Vector3.zero;
                _lineSpriteRenderer.transform.localRotation = Quaternion.identity;
            }
            else
            {
                Debug.Log(_rowData.key+" ArrowLine 缺少线的精灵");
            }
        }
    }

    public override void DoDestroy()
    {
        // The object is left active with zero world rotation, so the next ShowMySelf starts from a
        // known state.
        transform.gameObject.SetActive(true);
        transform.eulerAngles = Vector3.zero;
        _rowData = null;
        _lineSpriteRenderer = null;
        
        base.DoDestroy();
    }



    // 控制预瞄线、指示器自身的显示
    public void ShowMySelf(float angle, float height, float rate)
    {
        // A lerp factor of 1 returns the target exactly, so the line snaps straight to angle with
        // no smoothing.
        float lerpValue = 1;
        transform.eulerAngles = new Vector3(0,0,Mathf.Lerp(transform.eulerAngles.z, angle, lerpValue));
        
        if(_lineSpriteRenderer != null)
        {
            // 设置预瞄线长度
            Vector2 direction = Vector2.zero;
            // Degrees become a unit direction; angle 90 gives (0, 1).
            direction.x = Mathf.Cos((angle) * Mathf.PI/180);
            direction.y = Mathf.Sin((angle) * Mathf.PI/180);
            Vector2 position = new Vector2(transform.position.x, transform.position.y);
            // The ray reaches height*2 and tests only the wall layer, so blocks and balls never
            // shorten the line.
            RaycastHit2D hit = Physics2D.Raycast(position, direction, height*2f, 1 << MyDefine.LayerWall);
                // The length is 12 scaled by rate and floored at 3, then capped at the hit
                // distance when the ray hit something. The cap comes last, so a hit closer than 3
                // still shortens the line. For example, rate 0.5 gives 6, and a hit at 4 gives 4.
                Vector2 lineSize = new Vector2(_lineSpriteRenderer.size.x, 12f);
                lineSize.y = lineSize.y * rate;
                if(lineSize.y <= 3)
                {
                    lineSize.y = 3;
                }
                if(hit.collider != null && lineSize.y >= Vector2.Distance(hit.point, position))
                {
                    lineSize.y = Vector2.Distance(hit.point, position);
                }
                _lineSpriteRenderer.size = lineSize;
        }
    }
}
