/*
 * Defines the base for command handlers. Callers use the public QueryStatus and Execute, which
 * combine the command's own parameters and an optional extended parameter set into one lookup
 * object. That object is then passed to the subclass's QueryStatusInternal or ExecuteInternal. The
 * subclass reads every parameter through a single IQueryCommandParameter, however many sources
 * stand behind it. A new lookup object is built on each call, so nothing carries over between
 * calls.
 */
using BraraTia.SoundFoundation.Commands;

namespace BraraTia.SoundFoundation.CommandHandlers
{
	/// <summary>コマンドの実行を受け持つハンドラの親クラスです。</summary>
	public abstract class CommandHandler
	{
		#region プロパティ

		/// <summary>
		/// 処理の対象となるコマンドの ID を取得します。
		/// <para>コマンドの ID は、コマンドの処理時に QueryStatus メソッドや Execute メソッドの引数で受け渡しで利用します。</para>
		/// </summary>
		public abstract string TargetCommandID { get; }

		#endregion

		#region コンストラクタ

		/// <summary>コマンドハンドラのインスタンスを初期化します。</summary>
		public CommandHandler() : this(null)
		{
		}

		/// <summary>コマンドの処理中に QueryStatus 情報を渡すコマンドハンドラのインスタンスを初期化します。</summary>
		///
		/// <param name="extendedQueryParameter">コマンドの処理中に QueryStatus 情報を渡すための情報。</param>
		public CommandHandler( IQueryCommandParameter extendedQueryParameter )
		{
			// May be null, as the parameterless constructor passes; then only the command's own
			// parameters are searched.
			m_ExtendedQueryParameter = extendedQueryParameter;
		}

		/// <summary>
		/// 指定したパラメータ情報を使用して、このコマンドハンドラが使用可能かどうかを示します。
		/// <para>一部のコマンドは、コマンドの動作として、ユーザが明示的に条件をコマンドに指定できるものがあります。その場合、ユーザが指定した条件となるパラメータがこのメソッドの引数に渡されます。</para>
		/// </summary>
		///
		/// <param name="command">処理対象の情報。</param>
		///
		/// <returns>コマンドの状態。</returns>
		public CommandStatus QueryStatus( Command command )
		{
			// The command must not be null, since its Parameters are read right away.
			ParametersProxy paramsProxy = new ParametersProxy();
			paramsProxy.QueryParameters.Add( command.Parameters );
			// The extended set is added only when one was given; if it is the very object held in
			// command.Parameters, the HashSet keeps it once.
			if ( m_ExtendedQueryParameter != null )
			{
				paramsProxy.QueryParameters.Add( m_ExtendedQueryParameter );
			}

			return QueryStatusInternal( command, paramsProxy );
		}

		/// <summary>
		/// サブクラスで実装したコマンドの処理を実行します。
		/// <para>引数として渡された <see cref="Command"/> クラスの Parameters と、拡張パラメータを QueryParameters に加えて実行されます。</para>
		/// </summary>
		///
		/// <param name="command">処理対象の情報。</param>
		///
		/// <returns>必要に応じ、処理を継続する場合は <c>true</c>、継続しない場合は <c>false</c>。</returns>
		public bool Execute( Command command )
		{
			// Builds the same combined lookup as QueryStatus, so a parameter seen when the status
			// is queried is also seen when the command runs.
			ParametersProxy paramsProxy = new ParametersProxy();
			paramsProxy.QueryParameters.Add( command.Parameters );
			if ( m_ExtendedQueryParameter != null )
			{
				paramsProxy.QueryParameters.Add( m_ExtendedQueryParameter );
			}

			return ExecuteInternal( command, paramsProxy );
		}

		#endregion

		#region サブクラスから呼び出し可能なメソッド

		/// <summary>指定したパラメータ情報を使用して、このコマンドハンドラが使用可能かどうかを示します。</summary>
		///
		/// <param name="command">処理対象の情報。</param>
		/// <param name="parameters">コマンドの実行方法を精査する条件。</param>
		///
		/// <returns>コマンドの状態。</returns>
		protected abstract CommandStatus QueryStatusInternal( Command command, IQueryCommandParameter parameters );

		/// <summary>サブクラスで実装したコマンドの処理を実行します。</summary>
		///
		/// <param name="command">処理対象の情報。</param>
		/// <param name="parameters">コマンドの実行方法を精査する条件。</param>
		///
		/// <returns>必要に応じ、処理を継続する場合は <c>true</c>、継続しない場合は <c>false</c>。</returns>
		protected abstract bool ExecuteInternal( Command command, IQueryCommandParameter parameters );

		#endregion

		#region プライベートフィールド

		private IQueryCommandParameter m_ExtendedQueryParameter;

		#endregion

		#region プライベートクラス

		/// <summary>
		/// Presents several parameter sets as one: a name is looked up set by set in the HashSet's
		/// enumeration order, and the first set containing it supplies the value.
		/// </summary>
		private class ParametersProxy : IQueryCommandParameter
		{
			private System.Collections.Generic.HashSet<IQueryCommandParameter> m_QueryParameters = new System.Collections.Generic.HashSet<IQueryCommandParameter>();
			public System.Collections.Generic.ICollection<IQueryCommandParameter> QueryParameters
			{
				get
				{
					return m_QueryParameters;
				}
			}

			public object this[ string name ]
			{
				get
				{
					foreach ( IQueryCommandParameter queryParam in m_QueryParameters )
					{
						if ( queryParam.ContainsParameter( name ) )
						{
							return queryParam.GetParameter( name );
						}
					}

					// Reached when no set holds the name, including when the collection is empty;
					// ask ContainsKey first when a name may be absent.
					throw new System.Collections.Generic.KeyNotFoundException();
				}
			}

			public bool ContainsKey( string name )
			{
				foreach ( IQueryCommandParameter queryParam in m_QueryParameters )
				{
					if ( queryParam.ContainsParameter( name ) )
					{
						return true;
					}
				}
				return false;
			}

			bool IQueryCommandParameter.ContainsParameter( string name )
			{
 				return ContainsKey( name );
			}

			object IQueryCommandParameter.GetParameter( string name )
			{
				return this[ name ];
			}
		}

		#endregion
	}
}
