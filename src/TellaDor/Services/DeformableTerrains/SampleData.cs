/*
 * Generic 2D grid stored row-major in one flat array: element (x, z) is at z × SizeX + x, so (2,
 * 1) in a 4-wide grid is index 6.
 */
namespace TellaDor.Services.DeformableTerrains
{
    public class SampleData<T>
    {
        T[] _data;
        int _sizeX;
        int _sizeZ;

        public SampleData(int sizeX, int sizeZ)
        {
            _data = new T[sizeX * sizeZ];
            _sizeX = sizeX;
            _sizeZ = sizeZ;
        }

        public T[] Data { get { return _data; } }

        public int SizeX { get { return _sizeX; } }

        public int SizeZ { get { return _sizeZ; } }

        public T this[int indexX, int indexZ]
        {
            get
            {
                return _data[indexZ * _sizeX + indexX];
            }
            set
            {
                _data[indexZ * _sizeX + indexX] = value;
            }
        }
    }
}
