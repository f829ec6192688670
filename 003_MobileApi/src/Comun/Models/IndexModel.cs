/*
 * Hands out consecutive integers starting at 0: each GetIndex call returns the current value and
 * then increments it.
 */
namespace MobileApi.Comun.Models
{
    public class IndexModel
    {
        private int Index { set; get; }

        public IndexModel()
        {
            Index = 0;
        }

        public int GetIndex()
        {
            int returnValue = Index;
            Index += 1;
            return returnValue;
        }
    }
}
