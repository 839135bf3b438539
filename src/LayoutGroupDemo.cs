/*
 * Sizes a vertical list of panels on key presses: C sets each active child of rect to the summed
 * heights of its active children, then sets rect to the total of those heights. H and V only have
 * the layout group compute its horizontal or vertical inputs.
 */
using UnityEngine;
using UnityEngine.UI;
public class LayoutGroupDemo : MonoBehaviour
{
 
    public VerticalLayoutGroup verticalLayoutGroup;

    public RectTransform rect;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.H))
        {
            verticalLayoutGroup. CalculateLayoutInputHorizontal();
        }
        if (Input.GetKeyDown(KeyCode.V))
        {
            verticalLayoutGroup.CalculateLayoutInputVertical();
        }

        if(Input.GetKeyDown(KeyCode.C))
        {
            RecalculateSize();
        }
    }
    public void RecalculateSize()
    {      
        float allheight = 0;
        // Inactive children are skipped and add nothing to the total; each child must be a
        // RectTransform, or the cast throws.
        for (int i = 0; i < rect.childCount; i++)
        {         
            RectTransform r =(RectTransform)rect.GetChild(i);   
            if (r.gameObject.activeInHierarchy==false)
            { 
                continue;
            }
            float height = CalculateChildHight(r);
            print(height);
            r.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
            allheight += height;
        }
        print("total:" + allheight);

        rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, allheight);
    }

    public float CalculateChildHight(RectTransform r)
    {
        float height = 0;
        for (int i = 0; i < r.childCount; i++)
        {
            RectTransform child = (RectTransform)r.GetChild(i);
            if (child.gameObject.activeInHierarchy)
            {
                // sizeDelta.y equals the height only when the child's vertical anchors meet; a
                // stretched child adds its offset instead.
                height += child.sizeDelta.y;
            }
            // This check runs for inactive children too, so their grid spacing is still adjusted
            // though their height was not added.
            if (child.GetComponent<GridLayoutGroup>() != null)
            {
                GridLayoutGroup grid = child.GetComponent<GridLayoutGroup>();
                var parentWidth = child.rect.width;
                // With width 500, padding 10 and 10 and cells 100 wide, (500-20)/100 is 4.8, which
                // floors to 4 cells per row.
                var cellCountX =Mathf.FloorToInt((parentWidth - (grid.padding.left + grid.padding.right)) / (grid.cellSize.x));
                // Spreads the leftover width over the gaps between cells: (500-20-400)/3 is about
                // 26.7. With one cell or none there is no gap, and the spacing stays.
                if (cellCountX > 1)
                {
                    grid.spacing = new Vector2((parentWidth - grid.padding.left - grid.padding.right - (grid.cellSize.x * cellCountX)) / (cellCountX - 1), grid.spacing.y);
                }
                grid.CalculateLayoutInputHorizontal();
            }
        }
        return height;
    }
}
