/// <summary>
/// Narrows the organ filter to free level-1 items, after the base checks.
/// </summary>
public class OrganTutTabsContent : OrganTabsContent
{
    public override bool RealNeedShow(Item item)
    {
        if (!base.RealNeedShow(item))
        {
            return false;
        }

        return (item.level == 1) && item.isFree; 
    }
}
