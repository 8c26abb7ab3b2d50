using UnityEngine;

/// <summary>
/// One row of the ranked reward chest panel: the battle counts it covers ("1-4", or one count for
/// a node) and the two chests given there. chestSprites is indexed by chest type; a type of 0 or
/// below shows no chest.
/// </summary>
public class RewardChestInfoDisplay : UIIcon
{
    public TextMeshEx countLabel;
    public SpriteRenderer chest1Icon;
    public SpriteRenderer chest2Icon;
    public Sprite[] chestSprites = new Sprite[0];

    public int minRankCount { get; private set; }
    /// <summary>-1 for a node, which covers minRankCount alone.</summary>
    public int maxRankCount { get; private set; }
    public int chest1 { get; private set; }
    public int chest2 { get; private set; }

    public void initialize(int minRankCount, int maxRankCount, int chest1, int chest2)
    {
        this.minRankCount = minRankCount;
        this.maxRankCount = maxRankCount;
        this.chest1 = chest1;
        this.chest2 = chest2;

        if (countLabel != null)
        {
            countLabel.setText(maxRankCount < 0 || maxRankCount == minRankCount
                ? minRankCount.ToString()
                : minRankCount + "-" + maxRankCount);
        }
        setChest(chest1Icon, chest1);
        setChest(chest2Icon, chest2);
    }

    void setChest(SpriteRenderer icon, int type)
    {
        if (icon == null)
            return;
        bool has = type > 0 && type < chestSprites.Length;
        icon.sprite = has ? chestSprites[type] : null;
        icon.enabled = has;
    }
}
