// Stand-in for UnityEngine.WWWForm (Unity is not available here): holds the files added to a form for an upload.
using System.Collections.Generic;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<byte[]> Files = new List<byte[]>();

        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType) => Files.Add(contents);
    }
}
