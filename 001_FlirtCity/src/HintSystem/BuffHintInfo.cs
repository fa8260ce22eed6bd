/*
 * Hint data carrying a consumable buff, an ammo count and a close delay.
 */
namespace HintSystem {

    public class BuffHintInfo: BaseHintInfo {

        public Consumable buff;
        public int ammo;

        public BuffHintInfo(Consumable item, int ammo, float time): base(time) {
            buff = item;
            this.ammo=ammo;
        }
    }
}
