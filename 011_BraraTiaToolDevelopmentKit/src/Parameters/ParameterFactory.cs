using System.Collections.Generic;
using System.Linq;

using System.Reflection;

using BraraTia.ToolDevelopmentKit.Collections;

namespace BraraTia.ToolDevelopmentKit.Parameters
{
  /// <summary>
  /// Instantiates implementations of <see cref="IParameter"/>.
  /// </summary>
  public class ParameterFactory : IParameterFactory
  {
    #region Methods (Public)

    /// <summary>
    /// Instantiates implementations of <see cref="IParameterGroup"/>.
    /// </summary>
    /// <param name="target">Target of parameterization.</param>
    /// <param name="parameterGroupDescription">Parameter description information</param>
    public IParameterGroup CreateParameterGroup( object target, IParameterGroupDescription parameterGroupDescription )
    {
      Ensure.Argument.NotNull( target );
      Ensure.Argument.NotNull( parameterGroupDescription );

      // informationList gets one entry per description while parameterList gets one per resolved
      // property, so a description that expands into several parameters (vector components, for
      // example) contributes one info but several parameters.
      var informationList = new List<IParameterInfo>();
      var parameterList = new List<IParameter>();

      foreach( var parameterDescription in parameterGroupDescription.ParameterDescriptions )
      {
        //
        // 値がMatrixなどの場合に、Parameterを複数作成する。
        //
        Ensure.Operation.ObjectNotNull( parameterDescription );

        // Throws rather than returning null when the path cannot be resolved, unless
        // OnTargetPathNotResolved is overridden to return an array.
        var parameters = CreateParameters( target, parameterDescription );

        Ensure.Operation.ObjectNotNull( parameters );

        // The first parameter's Information stands for the whole description; all parameters built
        // from one description share the same IParameterInfo instance.
        var information = GetCommonInformation( parameters );

        informationList.Add( information );
        parameterList.AddRange( parameters );
      }
      
      // Both lists are keyed by Path, so two descriptions with the same Path give two entries with
      // the same key in the info list.
      var parameterInformationList = new KeyedListDecorator<string, IParameterInfo>( new ReadOnlyListDecorator<IParameterInfo>( informationList ), GetKeyForParameterInformation );
      var parameterGroupInfo = ConstructParameterGroupInfo( parameterInformationList );
      Ensure.Operation.ObjectNotNull( parameterGroupInfo );

      // Parameters from one description all carry the description's info but keep their own
      // detail.Path, so their keys differ from the info key.
      var parameterList2 = new KeyedListDecorator<string, IParameter>( new ReadOnlyListDecorator<IParameter>( parameterList ), GetKeyForParameter );
      var parameterGroup = ConstructParameterGroup( parameterGroupInfo, parameterList2 );
      return parameterGroup;
    }

    /// <summary>
    /// Instantiates implementations of <see cref="IParameter"/>.
    /// </summary>
    /// <param name="target">Target of parameterization.</param>
    /// <param name="parameterDescription">Parameter description information</param>
    public IParameter[] CreateParameters( object target, IParameterDescription parameterDescription )
    {
      Ensure.Argument.NotNull( target );
      Ensure.Argument.NotNull( parameterDescription );

      // A new resolver is made per call, so no resolution state is shared between descriptions.
      var resolver = new Path.PropertyPathResolver();
      var result = resolver.Resolve( target, parameterDescription.Path ) as Path.PropertyPathResolver.Result;

      if( result == null )
      {
        return OnTargetPathNotResolved( target, parameterDescription );
      }

      var valueOwnerTypeName = parameterDescription.ValueOwnerTypeName;
      // Only an exact empty string triggers inference; a null type name goes straight to
      // FilterResult, whose CheckImplement rejects null.
      if( valueOwnerTypeName == string.Empty )
      {
        valueOwnerTypeName = OnValueOwnerTypeNameIsEmpty( result );
      }

      // Drops every resolved property whose owner object neither implements nor derives from the
      // named type, so the result may be empty.
      var filterdResult = ParameterTypeUtility.FilterResult( valueOwnerTypeName, result );

      //
      // パラメータ作成
      // 値の型がbool, vecなどの場合に、Parameterを複数作成する。
      // 例 target.vec.x, target.vec.y, target.vec.zなど。。。
      //
      var parameterList = new List<IParameter>();
      var information = GetCommonInformation( parameterDescription, filterdResult );

      // A null here comes only from OnTargetPropertyNotFound, reached when filtering left nothing;
      // an empty array is returned, and CreateParameterGroup then throws on it.
      if( information == null )
      {
        return parameterList.ToArray();
      }

      foreach( var detail in filterdResult )
      {
        // Each parameter keeps its own owner object and path but shares the single info built from
        // the first filtered property.
        parameterList.Add( ConstructParameter( information, detail ) );
      }

      return parameterList.ToArray();
    }
    #endregion

    #region Methods (Protected)
    /// <summary>
    /// Instantiates a <see cref="IParameterGroup"/> with the specified parameter information and parameters.
    /// </summary>
    /// <param name="parameterGroupInfo">Parameter group information.</param>
    /// <param name="parameters">List of parameters associated with the parameter information.</param>
    /// <returns>The newly created <see cref="IParameterGroup"/> instance.</returns>
    protected virtual IParameterGroup ConstructParameterGroup( IParameterGroupInfo parameterGroupInfo, IKeyedList<string, IParameter> parameters )
    {
      return new ParameterGroup( parameterGroupInfo, parameters );
    }

    /// <summary>
    /// Instantiates a <see cref="IParameter"/> with the specified parameter information and reflective information of parameter value.
    /// </summary>
    /// <param name="parameterInfo">Parameter information.</param>
    /// <param name="detail">Reflective information of parameter value.</param>
    /// <returns>The newly created <see cref="IParameter"/> instance.</returns>
    protected virtual IParameter ConstructParameter( IParameterInfo parameterInfo, Path.PropertyPathResolver.Result.PropertyDetail detail )
    {
      // The owner object, not the top-level target, is passed, so reads and writes go straight to
      // the object that declares the property.
      return new Parameter( detail.OwnerObject, parameterInfo, detail.Path );
    }

    /// <summary>
    /// Instantiates a <see cref="IParameterGroupInfo"/> with the specified parameter information list.
    /// </summary>
    /// <param name="parameterInfoList">List of <see cref="IParameterInfo"/> that is assigned to the parameter values.</param>
    /// <returns>The newly created <see cref="IParameterGroupInfo"/> instance.</returns>
    protected virtual IParameterGroupInfo ConstructParameterGroupInfo( IKeyedList<string, IParameterInfo> parameterInfoList )
    {
      return new ParameterGroupInfo( parameterInfoList );
    }

    /// <summary>
    /// Instantiates a <see cref="IParameterInfo"/> with the specified parameter description and reflective information of target.
    /// </summary>
    /// <param name="parameterDescription">Parameter description information.</param>
    /// <param name="propertyInfo">Reflective information of target.</param>
    /// <returns>The newly created <see cref="IParameterInfo"/> instance.</returns>
    protected virtual IParameterInfo ConstructParameterInfo( IParameterDescription parameterDescription, PropertyInfo propertyInfo )
    {
      return new ParameterInfo( parameterDescription.Path, propertyInfo, parameterDescription.DefaultValue, parameterDescription.ValueFilter );
    }
    
    /// <summary>
    /// Called when the type name of value owner is empty.
    /// </summary>
    /// <param name="result">Path resolution result.</param>
    /// <returns>Returns the type name</returns>
    protected virtual string OnValueOwnerTypeNameIsEmpty( Path.PropertyPathResolver.Result result )
    {
      // Requires at least one resolved property; an empty result fails here instead of indexing
      // out of range.
      Ensure.Argument.True( result.Properties.Count > 0 );

      var type = result.Properties[ 0 ].Information.ReflectedType;

      foreach( var prop in result.Properties )
      {
        // All resolved properties must be reflected from the same type, otherwise one owner type
        // name cannot describe them all.
        if( prop.Information.ReflectedType != type )
        {
          // OwnerObject(親地点)のタイプが、他と異なっていたらアウト.
          Ensure.Operation.True( false, "Unexpected Case!" );
        }
      }

      return type.FullName;
    }

    /// <summary>
    /// Called when the target path was not resolved.
    /// <para>You can generate parameterization of custom class by overriding it.</para>
    /// </summary>
    /// <param name="target">Target of parameterization.</param>
    /// <param name="parameterDescription">Parameter description information</param>
    protected virtual IParameter[] OnTargetPathNotResolved( object target, IParameterDescription parameterDescription )
    {
      // Throws by default; the null return only applies if Ensure is configured not to throw.
      Ensure.Operation.True( false, "Path was not resolved." );
      return null;
    }

    /// <summary>
    /// Called when the property cannot be found for the target.
    /// </summary>
    /// <param name="parameterDescription">Parameter description information.</param>
    /// <param name="availableResult">Reflective information of available parameter.</param>
    protected virtual IParameterInfo OnTargetPropertyNotFound( IParameterDescription parameterDescription, IList<Path.PropertyPathResolver.Result.PropertyDetail> availableResult )
    {
      return null;
    }
    #endregion

    #region Methods (Private)

    private IParameterInfo GetCommonInformation( IParameter[] parameters )
    {
      if( parameters.Length > 0 )
      {
        // Any element would do, since every parameter built from one description shares the same
        // info.
        return parameters[ 0 ].Information;
      }

      Ensure.Operation.True( false, "Unexpected Case!" );
      return null;
    }

    private IParameterInfo GetCommonInformation( IParameterDescription description, IList<Path.PropertyPathResolver.Result.PropertyDetail> properties )
    {
      PropertyInfo commonInfo = GetCommonInformation( properties );
      if( commonInfo != null )
      {
        return ConstructParameterInfo( description, commonInfo );
      }
      else
      {
        return OnTargetPropertyNotFound( description, properties );
      }
    }

    private PropertyInfo GetCommonInformation( IList<Path.PropertyPathResolver.Result.PropertyDetail> properties )
    {
      Ensure.Argument.NotNull( properties );

      if( properties.Count > 0 )
      {
        // Uses the first property's reflection data for all; after interface filtering this is the
        // interface's PropertyInfo.
        return properties[ 0 ].Information;
      }

      return null;
    }

    #region For KeyedList

    ///<summary>アイテムの一意キーを返す</summary>
    private static string GetKeyForParameterInformation( IParameterInfo item )
    {
      return item.Path;
    }

    ///<summary>アイテムの一意キーを返す</summary>
    private static string GetKeyForParameter( IParameter item )
    {
      return item.Path;
    }

    #endregion

    #endregion
  }
}
