/*
 * An invisible UI graphic: its mesh is always empty and dirty marking is skipped.
 */
using UnityEngine;
using UnityEngine.UI;

public class RaycastClaim : Graphic
{
    public override void SetMaterialDirty() { return; }
    public override void SetVerticesDirty() { return; }

    protected override void OnPopulateMesh(VertexHelper vh)
    {
        vh.Clear();
    }
}
