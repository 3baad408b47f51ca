using System.Collections.Generic;


using BraraTia.ToolDevelopmentKit.Collections;

namespace BraraTia.ToolDevelopmentKit.Parameters
{
  /// <summary>
  /// Groups the <see cref="IParameterInfo"/>.
  /// </summary>
  public class ParameterGroupInfo : IParameterGroupInfo
  {
    #region Member Variables
    /// <summary>
    /// The list comes from the constructor and can only be replaced by building a new instance.
    /// </summary>
    private IKeyedList<string, IParameterInfo> _parameterInfos;
    /// <summary>
    /// Starts empty, and the setter rejects null, so Name is never null.
    /// </summary>
    private string _name = string.Empty;
    #endregion

    #region Properties (Public)
    ///<summary>List of parameter information.</summary>
    public IKeyedList<string, IParameterInfo> ParameterInfos
    {
      get { return _parameterInfos; }
    }

    /// <summary>
    /// Group name
    /// </summary>
    public string Name
    {
      get { return _name; }
      set 
      {
        Ensure.Argument.NotNull( value );
        _name = value;
      }
    }
    #endregion

    #region Methods (Public)
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="parameterInfos">List of parameter information.</param>
    public ParameterGroupInfo( IKeyedList<string, IParameterInfo> parameterInfos )
    {
      // The list is kept as given, without a null check or copy.
      _parameterInfos = parameterInfos;
    }
    #endregion
  }
}
