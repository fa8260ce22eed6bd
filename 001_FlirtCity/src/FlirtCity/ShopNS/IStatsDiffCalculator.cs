using FlirtCity.Character;

namespace FlirtCity.ShopNS
{
    /// <summary>
    /// Keeps two stat snapshots, a baseline and a current one, and reports the difference between
    /// them. The baseline is set when the shop opens. Switching tabs only replaces the current
    /// stats, so every diff stays relative to the stats at opening.
    /// </summary>
    public interface IStatsDiffCalculator
    {
        /// <summary>
        /// Устанавливает baseline-статы, относительно которых будет производится подсчет разниц.
        /// Как правило - вызывается в начале старта магазина.
        /// </summary>
        /// <param name="stats">Базовый статовый объект</param>
        void SetStatsBaseline(ICharacterBattleStats stats);
        
        /// <summary>
        /// Устанавливает новый статовый объект. Используе при переключении вкладок.
        /// </summary>
        /// <param name="stats">Новый статовый объект</param>
        void SetCurrentStats(ICharacterBattleStats stats);

        /// <summary>
        /// Возвращает разницу статов в данный момент
        /// </summary>
        /// <returns>Статовый объект с разницей</returns>
        ICharacterBattleStats GetStatsDiff();
        
        /// <summary>
        /// Возвращает статовый объект, который был установлен при инициалиации магазина.
        /// </summary>
        /// <returns>Статовый объект</returns>
        ICharacterBattleStats GetStatsBaseline();
        
        /// <summary>
        /// Разница по указанному скиллу на данный момент.
        /// </summary>
        /// <param name="skillIndex">Индекс скилла</param>
        int GetSkillDiffAtIndex(int skillIndex);
        
        /// <summary>
        /// Базовое значение скила по указанному индексу.
        /// </summary>
        /// <param name="skillIndex">Индекс скилла</param>
        int GetSkillBaselineAtIndex(int skillIndex);
    }
}
