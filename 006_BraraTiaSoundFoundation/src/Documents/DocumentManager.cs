/*
 * Tracks open documents by resource key and hands out a DocumentReference on each Add, so several
 * references can share one document. The table maps each key to the references registered under
 * it. Documents, Find and the indexer read this table, while Add, Remove and the resource-change
 * handler write it. A document is closed only when the last reference under its key is removed.
 * When a document's resource changes, its references are moved to the list for its current key.
 * The added and removed notifications fire after the table has been updated.
 */
using System.Collections.Generic;
using System.Linq;

namespace BraraTia.SoundFoundation.Documents
{
	/// <summary>ドキュメントを管理するクラスです。</summary>
	public class DocumentManager
	{
		#region パブリックイベント

		/// <summary>
		/// <see cref="Document"/>が追加されたことを通知します。
		/// <para><see cref="Documents"/>プロパティは、このイベント発生時には<see cref="Document"/>が格納された状態になっています。</para>
		/// </summary>
		public event System.EventHandler DocumentAdded
		{
			// MethodImplOptions.Synchronized locks on this instance, so subscribing and
			// unsubscribing are serialized; raising the events takes no lock.
			[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.Synchronized )]
			add
			{
				m_DocumentAdded += value;
			}

			[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.Synchronized )]
			remove
			{
				m_DocumentAdded -= value;
			}
		}

		/// <summary>
		/// <see cref="Document"/>が削除されたことを通知します。
		/// <para><see cref="Documents"/>プロパティは、このイベント発生時には<see cref="Document"/>がすでに破棄された状態になっています。</para>
		/// </summary>
		public event System.EventHandler DocumentRemoved
		{
			[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.Synchronized )]
			add
			{
				m_DocumentRemoved += value;
			}

			[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.Synchronized )]
			remove
			{
				m_DocumentRemoved -= value;
			}
		}

		#endregion

		#region パブリック イベント

		/// <summary>ドキュメントが開かれたことを通知します。</summary>
		public event System.EventHandler<DocumentEventArgs> DocumentOpened
		{
			[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.Synchronized )]
			add
			{
				m_DocumentOpened += value;
			}
			[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.Synchronized )]
			remove
			{
				m_DocumentOpened -= value;
			}
		}

		#endregion

		#region パブリックプロパティ

		/// <summary>このアプリケーションが開いているリソースを取得します。</summary>
		public Document[] Documents
		{
			get{
					// Lists can be left empty by Remove or by a key move, so they are skipped;
					// each non-empty list contributes the document of its first reference.
					// Example: key "a" holding r1 and r2 for one document yields a single entry,
					// r1.Document.
					return ( from listOfDocRef in m_Table.Values.Cast<List<DocumentReference>>()
							 where 0 < listOfDocRef.Count
							 select listOfDocRef[0].Document
					).ToArray();
				}
		}

		#endregion

		#region パブリックメソッド

		/// <summary>ドキュメントを追加します。</summary>
		/// <param name="document">追加する<see cref="Document"/>。</param>
		public DocumentReference Add( Document document )
		{
			// Subscribed so that later key changes re-file this document's references; each Add
			// subscribes again, even for a document already added.
			document.ResourceChanged += new System.EventHandler( OnResourceChanged );
			// Each call makes a new reference, so adding the same document twice leaves two
			// references in one key list.
			DocumentReference docRef = Add_Internal( document );
			OnDocumentAdded( System.EventArgs.Empty );
			return docRef;
		}

		/// <summary>ドキュメントを削除します。</summary>
		/// <param name="docRef">削除するドキュメントの参照情報。</param>
		public void Remove( DocumentReference docRef )
		{
			if ( Remove_Internal( docRef ) )
			{
				OnDocumentRemoved( System.EventArgs.Empty );
			}
		}

		/// <summary>
		/// 指定したキーを持つドキュメントを探します。
		/// </summary>
		/// <param name="resourceKey">ドキュメントを探すためのキー。</param>
		public DocumentReference[] Find( string resourceKey )
		{
			// Returns a copy, so callers may remove references while walking the result; an
			// unknown key gives an empty array, not null.
			if ( m_Table.TryGetValue( resourceKey, out List<DocumentReference> listOfDocRef ) )
			{
				return listOfDocRef.ToArray();
			}
			return new DocumentReference[ 0 ];
		}

		/// <summary>指定したリソースキーを含む DocumentReference を取得します。</summary>
		/// 
		/// <param name="resourceKey">リソースキー。</param>
		/// 
		/// <returns>キーに一致する DocumentReference</returns>
		public DocumentReference[] this[ string resourceKey ]
		{
			get
			{
				return Find( resourceKey );
			}
		}

		/// <summary>ドキュメントが開かれたことを通知します。</summary>
		/// <param name="e">イベント申請者に通知するイベント引数。</param>
		protected virtual void OnDocumentOpened( DocumentEventArgs e )
		{
			if ( m_DocumentOpened != null )
			{
				m_DocumentOpened( this, e );
			}
		}

		#endregion

		#region プライベートメソッド

		/// <summary>
		/// 指定したDocumentを使って<see cref="DocumentReference"/>を生成し追加します。
		/// </summary>
		/// <param name="document">追加する<see cref="Document"/>。</param>
		private DocumentReference Add_Internal( Document document )
		{
			DocumentReference docRef = new DocumentReference( this );
			docRef.Document = document;
			Register( docRef );
			return docRef;
		}

		/// <summary>同じDocumentを使っている<see cref="DocumentReference"/>の一覧に追加する。</summary>
		/// <param name="docRef">一覧に追加するドキュメントの参照情報</param>
		private void Register( DocumentReference docRef )
		{
			// The key is read from the resource at registration time; the list for a key is
			// created on first use and stays in the table after it empties.
			if ( ! m_Table.TryGetValue( docRef.Document.Resource.Key, out List<DocumentReference> listOfDocRef ) )
			{
				listOfDocRef = new List<DocumentReference>();
				m_Table.Add( docRef.Document.Resource.Key, listOfDocRef );
			}
			listOfDocRef.Add( docRef );
		}

		/// <summary>ドキュメントを削除します。</summary>
		/// <param name="docRef">削除するドキュメントの参照情報。</param>
		private bool Remove_Internal( DocumentReference docRef )
		{
			bool result = false;
			// A removed reference no longer holds a document, so a repeated Remove returns false
			// and raises no event.
			if ( docRef.Document == null )
			{
				return result;
			}
			string key = docRef.Document.Resource.Key;

			if ( m_Table.TryGetValue( key, out List<DocumentReference> listOfDocRef ) )
			{
				// remove from the managed table
				if ( listOfDocRef.Count > 0 )
				{
					result = listOfDocRef.Remove( docRef );
				}

				if ( result )
				{
					// Closing waits for the last reference under the key. Example: two references
					// to a document under "a": the first Remove leaves one and closes nothing, and
					// the second leaves zero and closes the document.
					if ( m_Table[ key ].Count == 0 )
					{
						docRef.Document.Close();
					}

					// After this, passing the reference to Remove again does nothing, because it
					// no longer holds a Document.
					docRef.Document = null;
				}
			}

			return result;
		}

		/// <summary>リソースが変更された時のイベントハンドラ。</summary>
		private void OnResourceChanged( object sender, System.EventArgs e )
		{
			// The table may still hold this document's references under its old key, which is not
			// known here, so every list is searched.
			Document document = ( Document )sender;

			List<DocumentReference> listOfDocRef = new System.Collections.Generic.List<DocumentReference>();	// シーケンスを回ってる最中に書き換えが起きると困るのでいったん待避

			foreach ( System.Collections.Generic.List<DocumentReference> row in m_Table.Values )
			{
				foreach ( DocumentReference docRef in row.ToArray()/* リストの複製を作る */ )
				{
					if ( docRef.Document == document )
					{
						listOfDocRef.Add( docRef );
						// Removing from row is allowed because the loop walks the copied array; an
						// emptied row stays in the table.
						row.Remove( docRef );
					}
				}
			}

			// Register reads the current key, so the references land in the new key's list. Adding
			// to m_Table inside the Values loop above would throw InvalidOperationException.
			foreach ( DocumentReference docRef in listOfDocRef )
			{
				Register( docRef );
			}
		}

		/// <summary>ドキュメントが追加されたことを通知します。</summary>
		/// <param name="e">イベント申請者に通知するイベント引数。</param>
		private void OnDocumentAdded( System.EventArgs e )
		{
			if ( m_DocumentAdded != null )
			{
				m_DocumentAdded( this, e );
			}
		}

		/// <summary>ドキュメントが削除されたことを通知します。</summary>
		/// <param name="e">イベント申請者に通知するイベント引数。</param>
		private void OnDocumentRemoved( System.EventArgs e )
		{
			if ( m_DocumentRemoved != null )
			{
				m_DocumentRemoved( this, e );
			}
		}

		#endregion

		#region プライベートフィールド

		/// <summary>
		/// Maps a resource key to all references registered under it; a list may be empty.
		/// </summary>
		private Dictionary<string, List<DocumentReference>> m_Table = new Dictionary<string, List<DocumentReference>>();
		private System.EventHandler m_DocumentAdded;                                                ///< ドキュメント追加時に通知を受け取る<see cref="EventHandler"/>。
		private System.EventHandler m_DocumentRemoved;                                              ///< ドキュメント削除時に通知を受け取る<see cref="EventHandler"/>。
		private System.EventHandler<DocumentEventArgs> m_DocumentOpened;                            ///< ドキュメントの開き時に通知を受け取る<see cref="EventHandler"/>。
		#endregion
	}
}
