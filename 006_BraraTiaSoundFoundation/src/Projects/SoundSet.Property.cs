/*
 * Exposes one boolean, HideEmptyNode, on the sound set component, kept in a private field that
 * defaults to false.
 */
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using System.Windows.Forms;

namespace BraraTia.SoundFoundation.Projects
{
	[SuppressMessage( "Microsoft.Design", "CA1010:CollectionsShouldImplementGenericInterface" )]
	public class SoundSet : Component
	{
		private bool m_hideEmptyNode;

		public bool HideEmptyNode
		{
			get { return m_hideEmptyNode; }

			set
			{
				// The value is stored as given, with no check and no event raised.
				m_hideEmptyNode = value;
			}
		}
	}
}
