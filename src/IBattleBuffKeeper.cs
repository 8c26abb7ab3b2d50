/// <summary>
/// The buff table of one battle unit: BtBuffKeeper (PvP) and DvdBuffKeeper (arena).
/// </summary>
public interface IBattleBuffKeeper
{
	string getElement();
	bool quickTestIsBuffCanBeAdded(string buffKey);
	bool addBuff(IBattleBuff buff);
	bool addBuff(string buffKey, int level = 0);
	void removeBuff(string buffKey);
	void removeBuffsByCategory(string category);
	void removeAllBuffs();
	int getBuffCount(string buffKey);
	bool hasCategory(string category);
	void updateKeeper(int deltaFrame);
}
