using Xunit;

namespace Game.Tests.Core
{
    public class HelperTests
    {
        [Fact]
        public void MultipleLockFiresWhenTheLastKeyIsReleased()
        {
            var locks = new MultipleLock();
            int fired = 0;
            locks.OnUnlocked += () => fired++;
            locks.Lock("a");
            locks.Lock("b", true);
            locks.Lock("b", true);
            locks.Unlock("b", true);
            Assert.Equal(0, fired);
            locks.Unlock("a");
            Assert.Equal(1, fired);
            locks.Lock("a");
            locks.Reset();
            locks.Lock("c");
            locks.Unlock("c");
            Assert.Equal(2, fired);
        }

        [Fact]
        public void PluralAndTime()
        {
            LocalizationManager lm = Singleton<LocalizationManager>.instance;
            lm.SetLocale(UnityEngine.SystemLanguage.Russian);
            Assert.Equal("21 игрок, 3 дня, 5 дней", lm.HandlePlural("21 {игрок|игрока|игроков}, 3 {день|дня|дней}, 5 {день|дня|дней}"));
            FCLocalization loc = Singleton<FCLocalization>.instance;
            Assert.Equal("1:02:05", loc.LocalizeTime(3725, true));
            Assert.Equal("2:05", loc.LocalizeTime(125, true));
            Assert.Equal("0:02:05", loc.LocalizeTime(125));
            Assert.Throws<StringUtils.NegativeTimeException>(() => loc.LocalizeTime(-1, true));
        }

        [Fact]
        public void StringHelpers()
        {
            Assert.True("0".IsEmptyOrZero());
            Assert.False("5".IsEmptyOrZero());
            Assert.Equal("1299,50", StringUtils.ExtractNumbersChars("1 299,50 руб."));
            Assert.Equal("Money", StringUtils.FirstLetterToUpper("money"));
            Assert.Equal("a\\'b", StringUtils.AddSlashes("a'b"));
            Assert.Equal("$1.99", StringUtils.ToDollarPrice(199));
        }
    }
}
