/*
 * Clamps a value into the input range and maps it linearly onto the output range.
 */
namespace LanvaRa.Common
{
	public class ScoreRanges
	{
		public ScoreRanges(Range input, Range output)
		{
			Input = input;
			Output = output;
		}

		public Range Input
		{
			get;
			private set;
		}

		public Range Output
		{
			get;
			private set;
		}

		public int CalculateRelation(int value)
		{			
			if (value > Input.Max)
			{
				value = Input.Max;
			}

			if (value < Input.Min)
			{
				value = Input.Min;
			}

			// Example: with Input 0..100 and Output 10..20, a value of 150 clamps to 100 and gives
			// 20, while 35 gives 10 + 3.5, truncated to 13.
			double relation = (double)(value - Input.Min) / (Input.Max - Input.Min);
			return (int)(relation * (Output.Max - Output.Min) + Output.Min);
		}

        public override string ToString()
        {
			return string.Format("[ScoreRanges: Input={0}, Output={1}]", Input, Output);
        }
    }
}
