/*
 * Lets an object carry a replaceable IFrameChanger for altering frame values.
 */
namespace BraraTia.ToolDevelopmentKit.Animation
{
    /// <summary>
    /// フレーム値に対する変更処理を行うためのインターフェイス。
    /// </summary>
    public interface IFrameChangeable
    {
        IFrameChanger FrameChanger { get; set; }
    }
}
