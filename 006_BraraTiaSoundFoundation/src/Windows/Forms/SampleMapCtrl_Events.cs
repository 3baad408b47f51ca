using BraraTia.SoundFoundation.Projects;

namespace BraraTia.SoundFoundation.Windows.Forms
{
	partial class SampleMapCtrl
	{
		/// <summary>
		/// 別のリージョンからドロップされた場合のイベントを処理するデリゲートです。
		/// </summary>
		public delegate void DroppedEventHandler(object sender, DroppedEventArgs e);
	}
}
