/// <summary>What a skin skill raises: attack or HP.</summary>
public enum DinoSkinSkillType
{
	ATK = 0,
	HP = 1
}
