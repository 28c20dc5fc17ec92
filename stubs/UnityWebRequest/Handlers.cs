// Stand-in for Unity's upload/download handlers (UnityEngine.Networking): byte buffers; textures decoded by the Texture2D stand-in.
using System;
using System.Text;

namespace UnityEngine.Networking
{
    public abstract class UploadHandler : IDisposable
    {
        public byte[] data { get; protected set; }
        public string contentType { get; set; }
        public virtual void Dispose() { }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    public abstract class DownloadHandler : IDisposable
    {
        byte[] bytes;
        public virtual byte[] data => bytes;
        public virtual string text => bytes == null ? null : Encoding.UTF8.GetString(bytes);
        internal void ReceiveData(byte[] received) { bytes = received; }
        internal string Complete() => OnComplete();
        protected virtual string OnComplete() => null;
        public virtual void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        readonly bool readable;
        Texture2D tex;
        /// <summary>
        /// The readable flag is stored but never applied here, while in Unity it decides whether
        /// script can read the texture's pixels.
        /// </summary>
        public DownloadHandlerTexture(bool readable) { this.readable = readable; }
        public Texture2D texture => tex;
        public override string text => throw new NotSupportedException("DownloadHandlerTexture does not support text");
        protected override string OnComplete()
        {
            var t = new Texture2D(2, 2);
            if (data == null || data.Length == 0 || !t.LoadImage(data)) return "Failed to decode texture data";
            tex = t;
            return null;
        }
    }
}
