/*
 * Read-only battle stats: three named values, per-index skill totals and the raw skill array.
 */
namespace FlirtCity.Character
{
    public interface ICharacterBattleStats
    {
        int Beauty { get; }
        int Intellect { get; }
        int Style { get; }
        
        int GetTotalSkill(int index);
        int[] GetRawSkills();
    }
}
