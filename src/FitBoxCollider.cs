/*
 * At Start, resizes the attached BoxCollider2D to this RectTransform's rect; later layout changes
 * are not applied.
 */
using Core.Utils;
using UnityEngine;
using UnityEngine.UI;

public class FitBoxCollider : BaseBehaviour
{

    protected override void Start()
    {
        base.Start();

        RectTransform rt = (RectTransform)transform;
        BoxCollider2D bc = GetComponent<BoxCollider2D>();

        if (rt != null && bc != null)
        {
            bc.size = rt.rect.size;
        }
    }
}
