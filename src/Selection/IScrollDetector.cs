using System;
using System.Threading.Tasks;
using Selection.UI;

namespace Selection
{
	// Handed in by the library's caller: tells in which directions a window can scroll
	public interface IScrollDetector
	{
		/// <summary>
		/// The autodetect state swallows an OperationCanceledException from this call and leaves
		/// the directions at None.
		/// </summary>
		Task<ScrollDirections> GetWindowScrollDirections(IntPtr hWnd);
	}
}
