using LanvaRa.Common;
using UnityEngine;

namespace LanvaRa.Spider
{
    public class Hints
    {
    }
}
