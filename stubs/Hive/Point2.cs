// Stand-in for the maker's framework (Hive: Point2): a pair of integer coordinates.
namespace Hive
{
    public struct Point2
    {
        public int x;
        public int y;

        public Point2(int x, int y)
        {
            this.x = x;
            this.y = y;
        }
    }
}
