/*
 * Holds a move count that starts at -1, reports each changed value to the communicator, and sets
 * it to 0 on Reset.
 */
namespace LanvaRa.Common
{
	public class MovesCount
	{
		private int _moves = -1;

		public MovesCount()
		{

		}

		public int Moves
		{
			set
			{
				if (_moves != value)
				{
					ServiceManager.Communicator.MovesCountChanged(value);
				}
				_moves = value;
			}
			get { return _moves; }
		}

		public void Reset()
		{
			Moves = 0;
		}
	}
}
