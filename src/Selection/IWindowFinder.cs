/*
 * Lists windows with Refresh, to a set depth, then finds the window at a point.
 */
using System.Windows;

namespace Selection
{
	public interface IWindowFinder
	{
		void Refresh(int maxWindowDepthToSearch = 2);

		WindowInfo GetWindowAtPoint(Point point);
	}
}
