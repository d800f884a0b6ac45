/*
 * Holds one CategoryItemView reference in the public source field.
 */
namespace EvdeRen.Droid;

public class CoinDroppedArgs
{
    public CategoryItemView source;
}
