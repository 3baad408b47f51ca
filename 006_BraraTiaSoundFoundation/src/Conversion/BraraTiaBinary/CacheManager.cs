/*
 * Tracks which generated files from a previous conversion can be reused, using two
 * DependencyManager instances that share one management file. Open loads the previous run's data
 * into the app-specific manager and drops entries from an earlier output directory. It then splits
 * that data into clean caches, which are kept with their item paths locked, and dirty ones, whose
 * files are queued for deletion. During conversion, GetCache, CreateCache and KeepCache register
 * outputs in the fresh dependencyManager and record each FileID used. Save must come last: it
 * carries over used old caches, deletes files no longer referenced and writes the new dependency
 * data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using BraraTia.SoundFoundation.Core.IO;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary {
	internal class CacheManager {

		/*-------------------------------------------------------------------------*
		 *  Public Members
		 *-------------------------------------------------------------------------*/
		public IEnumerable<FileID> FileIDs {
			get {
				// Yields nothing until Open has created the managers. Previous-run FileIDs come
				// first, then those registered this run; the two sequences are concatenated
				// without removing duplicates.
				if( dependencyManager == null ) { yield break; }

				foreach( FileID fileID in caches.Keys ) {
					yield return fileID;
				}

				foreach( FileID fileID in EnumerateFileIDs( dependencyManager ) ) {
					yield return fileID;
				}
			}
		}

		/*-------------------------------------------------------------------------*
		 *  Public Methods
		 *-------------------------------------------------------------------------*/
		public void Open( string dependFilePath, string outputDirectoryPath, bool useCache ) {
			// Uses the relative directory named by cacheDirectory as the base for cached item
			// paths.
			Open( dependFilePath, outputDirectoryPath, cacheDirectory, useCache );
		}
		public void Open( string dependFilePath, string outputDirectoryPath, string cacheDiretoryPath, bool useCache ) {
			Ensure.Argument.NotNull( dependFilePath );
			Ensure.Argument.NotNull( outputDirectoryPath );
			Ensure.Argument.StringNotEmpty( dependFilePath );
			Ensure.Argument.NotNull( cacheDiretoryPath );

			// Both managers are rebuilt on every Open, so they start empty even when the
			// dependency file does not exist yet.
			InitializePrivate( dependFilePath, outputDirectoryPath, cacheDiretoryPath );

			if( File.Exists( dependFilePath ) ) {
				try {
					// カレントディレクトリの依存情報(このアプリケーション用)
					dependencyManagerForAppSpecific.Load( dependFilePath );

					if( !useCache ) { dependencyManagerForAppSpecific.Clean(); }

					// CacheDiscard runs before CacheLoad so that outputs from a different earlier
					// output directory are neither reused nor locked.
					CacheDiscard( outputDirectoryPath );
					CacheLoad();
				} catch {
					// Any failure while loading or inspecting the old data is swallowed; the paths
					// are set again so that Save can still write a new management file at
					// dependFilePath.
					dependencyManager.ManagementFilePath = dependFilePath;
					dependencyManager.BaseDirectoryPath = cacheDiretoryPath;
					dependencyManagerForAppSpecific.ManagementFilePath = dependFilePath;

					return;
				}
			}
		}

		/// <summary>
		/// キャッシュの依存情報を保存します。 必ず変換終了後に呼ぶこと！
		/// NOTE: 依存ファイルが保存エラーなどで消えることがあったため、クラッシュ回避処理を加えています。
		/// </summary>
		public void Save() {

			CacheCheck();

			// Open must have run first, since dependencyManager is used without a null check.
			// Attributes are reset to Normal so that a file left hidden by an earlier Save can be
			// overwritten.
			if( File.Exists( dependencyManager.ManagementFilePath ) ) {
				File.SetAttributes( dependencyManager.ManagementFilePath, FileAttributes.Normal );
			}

			// 新しい依存情報を保存
			dependencyManager.Save();

			if( File.Exists( dependencyManager.ManagementFilePath ) ) {
				File.SetAttributes( dependencyManager.ManagementFilePath, FileAttributes.Hidden ); // 隠し属性
			}
		}

		/// <summary>
		/// 中途で残った無駄なキャッシュファイルを削除します。
		/// </summary>
		public void Clean() {
			if( dependencyManager != null ) { dependencyManager.Clean(); }
		}

		/// <summary>
		/// キャッシュの依存情報を登録します。
		/// </summary>
		public void KeepCache( FileID fileID, IDependentOutput cache ) {
			// If this run's manager already holds the output, or already maps this FileID to some
			// output, only the FileID is recorded as used, so the first registration for a FileID
			// wins.
			if( dependencyManager.Outputs.ContainsKey( cache.Key ) ) {
				RegisterDefinedToDictionary( fileID );
				return;
			}
			if( dependencyManager.Outputs.ContainsUserKey( KEY_USERKEY_FILEID, fileID.Value ) ) {
				RegisterDefinedToDictionary( fileID );
				return;
			}
			dependencyManager.Add( cache );
			RegisterToDictionary( fileID, cache );
		}

		/// <summary>
		/// キャッシュを問い合わせます。
		/// </summary>
		public IDependentOutput GetCache( FileID fileID ) {
			// This run's manager is checked first; a missing or dirty entry there falls back to
			// the clean previous-run caches filled by CacheLoad.
			IDependentOutput cache = LookupCache( dependencyManager, fileID );
			if( null != cache && !cache.Dirty ) { return cache; }

			if( !caches.TryGetValue( fileID, out cache ) ) { return null; }
			if( !cache.Dirty ) { return cache; }

			// cache.dirty == true のとき、生成物が更新されており、有効なキャッシュではないと判断します。
			return null;
		}

		/// <summary>
		/// キャッシュを生成します。
		/// </summary>
		public IDependentOutput CreateCache( FileID fileID ) {
			// The new output is returned even when KeepCache finds the FileID already registered
			// and does not add it to the manager.
			var cache = dependencyManager.CreateOutput();
			KeepCache( fileID, cache );
			return cache;
		}

		/// <summary>
		/// キャッシュ生成物を生成します。
		/// </summary>
		public IDependentOutputItem CreateCacheItem( string key, string itemFilePath ) {
			Ensure.Argument.NotNull( key );
			Ensure.Argument.NotNull( itemFilePath );

			// Paths owned by reused previous caches get a numbered suffix, then rooted paths are
			// stored relative to the cache base directory.
			itemFilePath = CreateOutputPath( itemFilePath );

			if( Path.IsPathRooted( itemFilePath ) ) {
				itemFilePath = PathEx.MakeRelative( itemFilePath, dependencyManager.BaseDirectoryAbsolutePath );
			}

			return dependencyManager.CreateOutputItem( key, itemFilePath );
		}

		/// <summary>
		/// キャッシュの依存ファイルの依存対象を登録します。
		/// </summary>
		public void RegisterDependedFile( IDependentOutput cache, string dependedFilePath ) {
			Ensure.Argument.NotNull( cache );
			Ensure.Argument.NotNull( dependedFilePath );

			// Dependencies are keyed by the path relative to the cache base directory, so the same
			// file registered twice is added once.
			string dependedFilePathRelative = PathEx.MakeRelative( dependedFilePath, dependencyManager.BaseDirectoryAbsolutePath );

			if( cache.Dependencies.Contains( dependedFilePathRelative ) ) { return; }
			cache.Dependencies.Add( dependencyManager.CreateDependedFileInfo( dependedFilePathRelative ) );
		}
		/// <summary>
		/// キャッシュの依存キャッシュの依存対象を登録します。
		/// </summary>
		public void RegisterDependedOutputItem( IDependentOutput cache, IDependentOutput outputItem ) {
			Ensure.Argument.NotNull( cache );
			Ensure.Argument.NotNull( outputItem );
			// Delegates with the output's Key, so both overloads share the same duplicate check.
			RegisterDependedOutputItem( cache, outputItem.Key );
		}
		/// <summary>
		/// キャッシュの依存キャッシュの依存対象を登録します。
		/// </summary>
		public void RegisterDependedOutputItem( IDependentOutput cache, string outputItemKey ) {
			Ensure.Argument.NotNull( cache );
			Ensure.Argument.NotNull( outputItemKey );

			if( cache.Dependencies.Contains( outputItemKey ) ) { return; } // 何もしない
			cache.Dependencies.Add( dependencyManager.CreateDependedOutputItemInfo( outputItemKey ) );
		}

		/*-------------------------------------------------------------------------*
		 *  Member Variables
		 *-------------------------------------------------------------------------*/
		private const string cacheDirectory = "cache";
		private const string KEY_USERKEY_FILEID = "FileID";
		private const string KEY_USERPARAM_OUTPUTDIRECTORYPATH = "OutputDirectoryPath";

		/// <summary>
		/// Holds the outputs registered in the current run; this is the data Save writes.
		/// </summary>
		private DependencyManager dependencyManager;
		/// <summary>
		/// Holds the previous run's data loaded from the same management file; here it is only read
		/// and pruned, never saved.
		/// </summary>
		private DependencyManager dependencyManagerForAppSpecific;
		private string managementFilePath = string.Empty;
		/// <summary>
		/// Clean previous-run caches by FileID, filled by CacheLoad and carried over by CacheCheck
		/// when their FileID is used again.
		/// </summary>
		private Dictionary<FileID, IDependentOutput> caches = new Dictionary<FileID, IDependentOutput>();
		/// <summary>
		/// FileID values in their Format "*" form that were used in this run.
		/// </summary>
		private HashSet<string> filePaths = new HashSet<string>();
		/// <summary>
		/// Item paths of clean previous caches; CreateOutputPath avoids them so reused files are
		/// not overwritten.
		/// </summary>
		private HashSet<string> lockedFilePaths = new HashSet<string>();
		/// <summary>
		/// Absolute paths queued for deletion by CacheCheck.
		/// </summary>
		private HashSet<string> deleteFilePaths = new HashSet<string>();


		/*-------------------------------------------------------------------------*
		 *  Private Methods
		 *-------------------------------------------------------------------------*/
		private void InitializePrivate( string dependFilePath, string outputDirectoryPath, string cacheDiretoryAbsolutePath ) {
			managementFilePath = dependFilePath;

			dependencyManager = new DependencyManager();
			dependencyManager.ManagementFilePath = dependFilePath;
			dependencyManager.BaseDirectoryPath = cacheDiretoryAbsolutePath; // 依存情報
			// The output directory is stored in the saved data so that the next Open can compare
			// it in CacheDiscard.
			dependencyManager.UserParameters.Add( KEY_USERPARAM_OUTPUTDIRECTORYPATH, outputDirectoryPath );

			dependencyManagerForAppSpecific = new DependencyManager();
			dependencyManagerForAppSpecific.ManagementFilePath = dependFilePath;
		}

		/// <summary>
		/// FileID に対応するキャッシュを検索します。
		/// </summary>
		private IDependentOutput LookupCache( DependencyManager dependencyManager, FileID fileID ) {
			// Outputs are found through the FileID user key set in RegisterToDictionary, not
			// through the output key.
			if( !dependencyManager.Outputs.ContainsUserKey( KEY_USERKEY_FILEID, fileID.Value ) ) { return null; }
			return dependencyManager.Outputs[KEY_USERKEY_FILEID, fileID.Value];
		}

		/// <summary>
		/// 依存情報に登録されている FileID を列挙します。
		/// </summary>
		private IEnumerable<FileID> EnumerateFileIDs( DependencyManager dependencyManager ) {
			if( !dependencyManager.Outputs.ContainsUserKeyMap( KEY_USERKEY_FILEID ) ) { yield break; }
			foreach( string fileIdValue in dependencyManager.Outputs.GetUserKeys( KEY_USERKEY_FILEID ) ) {
				yield return new FileID( fileIdValue );
			}
		}

		/// <summary>
		/// キャッシュを FileID で登録します。
		/// </summary>
		private void RegisterToDictionary( FileID fileID, IDependentOutput cache ) {
			dependencyManager.SetUserKey( KEY_USERKEY_FILEID, fileID.Value, cache );
			RegisterDefinedToDictionary( fileID );
		}

		/// <summary>
		/// 使用された FileID を記録します。
		/// </summary>
		private void RegisterDefinedToDictionary( FileID fileID ) {
			// A clone is changed so the caller's FileID keeps its Format; the "*" form is what
			// CacheCheck compares against.
			FileID key = fileID.Clone();
			key.Format = "*";

			string filePath = key.Value;
			if( filePaths.Contains( filePath ) ) { return; }
			filePaths.Add( filePath );
		}

		/// <summary>
		/// 既存のキャッシュと重複しない出力パスを生成します。
		/// </summary>
		private string CreateOutputPath( string baseName ) {
			if( null == baseName ) { throw new ArgumentNullException( "baseName" ); }
			if( 0 == baseName.Length ) { throw new ArgumentException( "baseName" ); }

			string directory = Path.GetDirectoryName( baseName );
			string name = baseName;
			int outputCount = 0;

			// Example: with "a.wav" and "a_1.wav" locked, the loop stops at outputCount 2 and
			// returns "a_2.wav". Each candidate is built from baseName, not from the previous
			// candidate.
			while( lockedFilePaths.Contains( name ) ) {
				outputCount++;
				name = Path.Combine( directory, string.Format( "{0}_{1}{2}", Path.GetFileNameWithoutExtension( baseName ), outputCount.ToString(), Path.GetExtension( baseName ) ) );
			}
			return name;
		}

		/// <summary>
		/// 出力先が前回と異なる場合、前回の出力先のキャッシュを依存情報から取り除きます。
		/// </summary>
		private void CacheDiscard( string outputDirectoryPath ) {
			if( !dependencyManagerForAppSpecific.UserParameters.ContainsKey( KEY_USERPARAM_OUTPUTDIRECTORYPATH ) ) { return; }

			string lastOutputDirectoryPath = dependencyManagerForAppSpecific.UserParameters[KEY_USERPARAM_OUTPUTDIRECTORYPATH];
			// Exact string comparison, so the same directory written differently counts as a
			// change.
			if( lastOutputDirectoryPath == outputDirectoryPath ) { return; }

			List<IDependentOutput> removeCaches = new List<IDependentOutput>();

			foreach( IDependentOutput cache in dependencyManagerForAppSpecific.Outputs.Values ) {
				foreach( IDependentOutputItem item in cache.OutputItems ) {
					// Prefix match of the item's stored FilePath against the previous output
					// directory.
					if( !item.FilePath.StartsWith( lastOutputDirectoryPath ) ) { continue; }
					removeCaches.Add( cache );
				}
			}
			foreach( IDependentOutput cache in removeCaches ) {
				dependencyManagerForAppSpecific.Remove( cache );
			}
		}

		/// <summary>
		/// 有効なキャッシュを読み込み、無効なキャッシュの生成物を削除対象にします。
		/// </summary>
		private void CacheLoad() {
			FileID[] fileIDs = EnumerateFileIDs( dependencyManagerForAppSpecific ).ToArray();

			foreach( FileID fileID in fileIDs ) {
				IDependentOutput cache = LookupCache( dependencyManagerForAppSpecific, fileID );
				if( null == cache ) { continue; }

				// Clean caches are reused and their paths locked. Dirty ones have their files
				// queued for deletion, though CacheCheck takes back any file that a new output
				// still produces.
				if( !cache.Dirty ) {
					caches.Add( fileID, cache );
					foreach( IDependentOutputItem item in cache.OutputItems ) {
						lockedFilePaths.Add( item.FilePath );
					}
				} else {
					foreach( IDependentOutputItem item in cache.OutputItems ) {
						deleteFilePaths.Add( item.AbsoluteFilePath );
					}
				}
			}
		}

		/// <summary>
		/// 使用されたキャッシュを登録し、使用されなかったキャッシュの生成物を削除します。
		/// </summary>
		private void CacheCheck() {
			HashSet<string> usedFilePaths = new HashSet<string>();

			// Every file produced by an output of this run is protected from deletion, even if an
			// earlier dirty cache queued it.
			foreach( IDependentOutput cache in dependencyManager.Outputs.Values ) {
				foreach( IDependentOutputItem item in cache.OutputItems ) {
					usedFilePaths.Add( item.AbsoluteFilePath );
					if( deleteFilePaths.Contains( item.AbsoluteFilePath ) ) {
						deleteFilePaths.Remove( item.AbsoluteFilePath );
					}
				}
			}

			foreach( FileID fileID in caches.Keys ) {
				FileID key = fileID.Clone();
				key.Format = "*";

				// A previous cache whose FileID was used this run is carried into the new manager
				// so it is saved again. Otherwise its files that were not produced anew are
				// deleted.
				if( filePaths.Contains( key.Value ) ) {
					KeepCache( fileID, caches[fileID] );
					continue;
				}

				foreach( IDependentOutputItem item in caches[fileID].OutputItems ) {
					if( usedFilePaths.Contains( item.AbsoluteFilePath ) ) { continue; }
					deleteFilePaths.Add( item.AbsoluteFilePath );
				}
			}

			foreach( string filePath in deleteFilePaths ) {
				// File.Delete ignores a missing file; any other failure propagates out of Save
				// before the new dependency data is written.
				File.Delete( filePath );
			}
			deleteFilePaths.Clear();
		}

	}
}
