/*
 * Two ways of writing entities: by name or numerically.
 */
namespace MathMLControl
{
    public enum enum_EntityHandling 
    {
        EntityNames= 0,   
        NumericEntities= 1, 
    }
}
