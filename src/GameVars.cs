/*
 * Declares the Table enum, with the values Pool3 and Pool4.
 */
namespace GameVars
{
    public enum Table { Pool3, Pool4 }
}
