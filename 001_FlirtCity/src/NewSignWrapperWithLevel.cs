/*
 * Counts new items of the listed types only for levels minLevel to maxLevel.
 */
using FlirtCity;

public class NewSignWrapperWithLevel : NewSignWrapper
{
    public int minLevel;

    public int maxLevel;

    protected override int CalculateItems()
    {
        int num = 0;
        for (int i = 0; i < itemTypes.Length; i++)
        {
            // The range is inclusive: minLevel 3 and maxLevel 5 read 3, 4 and 5; a maxLevel below
            // minLevel counts nothing.
            for (int j = minLevel; j < maxLevel + 1; j++)
            {
                num += Singleton<global::User>.instance.newItemsInfo.GetItemsCount(itemTypes[i], j);
            }
        }
        return num;
    }
}
