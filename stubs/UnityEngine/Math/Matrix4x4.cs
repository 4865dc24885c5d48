// Stand-in for UnityEngine's Matrix4x4 (Unity is not available here): a transform matrix kept by its columns.
namespace UnityEngine
{
    public struct Matrix4x4
    {
        private readonly Vector4[] _columns;

        public Matrix4x4(Vector4 column0, Vector4 column1, Vector4 column2, Vector4 column3)
        {
            _columns = new[] { column0, column1, column2, column3 };
        }
    }
}
