/*
 * Holds inspector references to the small, medium and large GemsPurchase entries shown on the gem
 * shop panel.
 */
using UnityEngine;

public class BuyGemsPanel : MonoBehaviour
{
	public GemsPurchase SmallGems;

	public GemsPurchase MediumGems;

	public GemsPurchase LargeGems;

	public BuyGemsPanel()
	{
	}
}
