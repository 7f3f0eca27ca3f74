/*
 * Declares whether an adorner is placed inside or outside the control it adorns.
 */
namespace ConfigurationUtility.AdornedControl
{
    public enum AdornerPlacement
    {
        Inside,
        Outside
    }
}
