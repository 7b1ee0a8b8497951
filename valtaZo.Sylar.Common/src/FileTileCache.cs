/*
 * Stores byte blobs as one file per key in Folder, reads them back, and trims the folder by file
 * count and by total size. Trimming deletes the least recently accessed files first. Folder must
 * be set before any call. The insert methods create the folder on demand, while Reduce returns
 * early when it is missing. The insert methods never call Reduce, so callers decide when to trim.
 */
using System;
using System.Linq;
using System.IO;

namespace valtaZo.Sylar.Common
{
    public class FileTileCache
    {
        private readonly long _maximumNumberOfFiles;

        /// <summary>
        /// 100 MiB, that is 104,857,600 bytes.
        /// </summary>
        private readonly long _maximumFolderSize = 100 * 1024 * 1024;

        public FileTileCache()
        {
            // Integer division assuming about 30,000 bytes per file: 104,857,600 / 30,000 = 3,495
            // files.
            _maximumNumberOfFiles = _maximumFolderSize / 30000L;
        }

        private void EnsureFolderExist()
        {
            if (!Directory.Exists(Folder))
            {
                Directory.CreateDirectory(Folder);
            }
        }

        public bool TryGet(string key, out byte[] obj)
        {
            var path = Path.Combine(Folder, key);
            if (File.Exists(path))
            {
                obj = File.ReadAllBytes(path);
                return true;
            }
            obj = null;
            return false;
        }

        public bool Contains(string key)
        {
            return File.Exists(Path.Combine(Folder, key));
        }

        public Stream GetStream(string key)
        {
            return new FileStream(Path.Combine(Folder, key), FileMode.Open, FileAccess.Read);
        }

        /// <summary>
        /// Errors such as a locked file are swallowed, so one undeletable file does not stop a
        /// trim.
        /// </summary>
        private void TryDeleteFile(string path)
        {
            try
            {
                File.Delete(path);
            }
            catch
            {
            }
        }

        private long GetFileSize(string path)
        {
            var info = new FileInfo(path);
            return info.Length;
        }

        public void Reduce()
        {
            if (!Directory.Exists(Folder)) return;

            var files = Directory.EnumerateFiles(Folder);
            var nrFiles = files.Count();

            if (nrFiles > _maximumNumberOfFiles)
            {
                // Deletes enough of the oldest files to leave 80 percent of the count limit. With
                // 4,000 files, 4,000 - 2,796 = 1,204 are removed.
                var oldest = files
                    .Select(f => new { Name = f, LastAccessTime = Directory.GetLastAccessTime(f) })
                    .OrderBy(e => e.LastAccessTime)
                    .Take((int)(nrFiles - _maximumNumberOfFiles * 0.8));
                foreach (var file in oldest)
                {
                    TryDeleteFile(file.Name);
                }
            }
            // files is a lazy enumeration, so this pass rereads the folder and sums only the files
            // left after the count trim.
            var folderSize = files.Sum(f => GetFileSize(f));

            if (folderSize > _maximumFolderSize)
            {
                var oldest = files
                    .Select(f => new { Name = f, LastAccessTime = Directory.GetLastAccessTime(f) })
                    .OrderBy(e => e.LastAccessTime);
                foreach (var file in oldest)
                {
                    // Deletes oldest-first until the running total falls to 83,886,080 bytes, 80
                    // percent of the limit; the remaining files are skipped.
                    if (folderSize > 0.8 * _maximumFolderSize)
                    {
                        folderSize -= GetFileSize(file.Name);
                        TryDeleteFile(file.Name);
                    }
                }
            }
        }

        public void Insert(string key, byte[] obj)
        {
            EnsureFolderExist();
            // FileMode.Create overwrites an existing entry with the same key.
            using (var fs = new FileStream(Path.Combine(Folder, key), FileMode.Create, FileAccess.Write))
            {
                fs.Write(obj, 0, obj.Length);
            }
        }

        public void Insert(string key, Stream stream)
        {
            EnsureFolderExist();

            // FileMode.CreateNew throws if the key already exists. The source stream is rewound
            // first, so it must be seekable.
            using (var fileStream = new FileStream(Path.Combine(Folder, key), FileMode.CreateNew, FileAccess.Write))
            {
                stream.Seek(0, SeekOrigin.Begin);
                stream.CopyTo(fileStream);
            }

        }


        public bool TryInsert(string key, byte[] obj)
        {
            // Returns false without writing when the key is already cached.
            if (!File.Exists(Path.Combine(Folder, key)))
            {
                Insert(key, obj);
                return true;
            }
            return false;
        }

        public string Folder { get; set; }
    }
}
