// Stand-in for Xam.Plugin.Media (the phone's photo gallery): picking a photo returns the file that
// BRIMEVEL_FOTO names, or null (the user cancelled) when it is unset.
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media.Abstractions
{
    public class MediaFile : IDisposable
    {
        public string Path { get; }

        public MediaFile(string _path)
        {
            Path = _path;
        }

        public Stream GetStream()
        {
            return File.OpenRead(Path);
        }

        public void Dispose() { }
    }

    public class Galeria
    {
        public bool IsPickPhotoSupported => true;

        public Task<MediaFile> PickPhotoAsync()
        {
            var _caminho = Environment.GetEnvironmentVariable("BRIMEVEL_FOTO");
            return Task.FromResult(string.IsNullOrEmpty(_caminho) ? null : new MediaFile(_caminho));
        }
    }
}

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static Galeria Current { get; } = new Galeria();
    }
}
