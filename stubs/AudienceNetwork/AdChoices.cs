// Stand-in for Audience Network: the AdChoices badge component, with no behaviour.
using UnityEngine;

namespace AudienceNetwork
{
	public class AdChoices : MonoBehaviour
	{
	}
}
