/*
 * Declares an empty internal Hints class for TriPeaks.
 */
using LanvaRa.Common;
using UnityEngine;
using UnityEngine.UI;

namespace LanvaRa.TriPeaks
{
    internal class Hints
    {
       
	}
}
