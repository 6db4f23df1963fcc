/*
 * Settings for generating a random level: three element ids, each with a percent, and whether to
 * add boosts along with their percent. Copy returns a new object with every field copied, and
 * since all fields are value types, the copy is independent.
 */
namespace BubbleShooter
{
    public class RandomLevelData
    {
        public int elementAId;
        public int elementAPrecent;
        public int elementBId;
        public int elementBPrecent;
        public int elementCId;
        public int elementCPrecent;

        public bool createBoosts;
        public int boostsPrecent;
        
        public RandomLevelData Copy()
        {
            var newData = new RandomLevelData();
            newData.elementAId = elementAId;
            newData.elementAPrecent = elementAPrecent;
            newData.elementBId = elementBId;
            newData.elementBPrecent = elementBPrecent;
            newData.elementCId = elementCId;
            newData.elementCPrecent = elementCPrecent;
            newData.createBoosts = createBoosts;
            newData.boostsPrecent = boostsPrecent;
            return newData;
        }
    }
}
