using System;

/// <summary>
/// <para>  Some functions that i forgot how to use. </para>
/// @name: MathHelpers
/// </summary>
public static class MathHelpers {

    /// <summary>
    /// <para> Rounds a float down to a number of places </para>
    /// @name: RoundDown
    /// @param: input: the number to convert to a decimal
    /// @param: places: the number of place to round down to
    /// @return: the number that was inputted down to the places selected
    /// </summary>
    public static float RoundDown(float input, int places)
    {
        // The math is done in double; the result is cast back to float, so it may not hold the
        // exact decimal.
        double inputDouble = Convert.ToDouble(input);
        var powered = Math.Pow(10, Convert.ToDouble(places));
        // Floor rounds toward negative infinity: 2.567 with 2 places gives 2.56, but -2.561 gives
        // -2.57.
        var rounded = Math.Floor(inputDouble * powered) / powered ;
        return (float)rounded;
    }
}
