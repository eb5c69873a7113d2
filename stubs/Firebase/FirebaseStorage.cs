// Stand-in for Firebase Storage: serves the files under "firebase-storage/" in the data folder.
using System;
using System.IO;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.Storage
{
	public class FirebaseStorage
	{
		private FirebaseStorage()
		{
		}

		// Every bucket reaches the same local folder.
		public static FirebaseStorage GetInstance(string url)
		{
			return new FirebaseStorage();
		}

		/// Takes "gs://bucket/path" or a "https://.../o/<escaped path>?..." download URL.
		public StorageReference GetReferenceFromUrl(string fullUrl)
		{
			var uri = new Uri(fullUrl);
			string path;
			if (uri.Scheme == "gs")
			{
				path = uri.AbsolutePath;
			}
			else if ((uri.Scheme == "https" || uri.Scheme == "http") && uri.AbsolutePath.Contains("/o/"))
			{
				path = uri.AbsolutePath.Substring(uri.AbsolutePath.IndexOf("/o/") + 3);
			}
			else
			{
				throw new ArgumentException("Not a storage URL: " + fullUrl);
			}
			return new StorageReference(Uri.UnescapeDataString(path).Trim('/'));
		}
	}

	public class StorageReference
	{
		private readonly string _path;

		internal StorageReference(string path)
		{
			_path = path;
		}

		private string FilePath => Path.Combine(Application.persistentDataPath, "firebase-storage", _path);

		public Task<StorageMetadata> GetMetadataAsync()
		{
			if (!File.Exists(FilePath))
			{
				return Task.FromException<StorageMetadata>(new FileNotFoundException("Object does not exist: " + _path));
			}
			// The time comes from the file's last write, where Firebase reports when the stored
			// object was created.
			return Task.FromResult(new StorageMetadata(File.GetLastWriteTimeUtc(FilePath)));
		}

		public Task<byte[]> GetBytesAsync(long maxDownloadSizeBytes)
		{
			if (!File.Exists(FilePath))
			{
				return Task.FromException<byte[]>(new FileNotFoundException("Object does not exist: " + _path));
			}
			var bytes = File.ReadAllBytes(FilePath);
			if (bytes.LongLength > maxDownloadSizeBytes)
			{
				return Task.FromException<byte[]>(new InvalidOperationException("Object is larger than " + maxDownloadSizeBytes + " bytes: " + _path));
			}
			return Task.FromResult(bytes);
		}
	}

	public class StorageMetadata
	{
		internal StorageMetadata(DateTime created)
		{
			CreationTimeMillis = created;
		}

		public DateTime CreationTimeMillis { get; }
	}
}
