/*
 * Holds one float space amount, given at construction and later changed or read through setSpace
 * and getSpace.
 */
namespace MyMicroBalance.Function.Print.PrintObjects
{
    public class PrintableSpace
    {
        private float space;
        public PrintableSpace(float space)
        {
            this.space = space;
        }

        public void setSpace(float space)
        {
            this.space = space;
        }

        public float getSpace()
        {
            return space;
        }

    }

}
