namespace Tortadex.Common.Features
{
    /// <summary>
    /// An option of an on/off feature: ToggleState tells whether the option stands for the
    /// checked or the unchecked state of the feature's check box.
    /// </summary>
    public class ToggleData : BaseData
    {
        public ToggleData(string id, string displayName, bool toggleState)
            : base(id, displayName)
        {
            ToggleState = toggleState;
        }

        public bool ToggleState { get; private set; }
    }
}
