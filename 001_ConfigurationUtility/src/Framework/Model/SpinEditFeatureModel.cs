using ConfigurationUtility.Framework.Schema;

namespace ConfigurationUtility.Framework.Model
{
    public class SpinEditFeatureModel : EditableFeatureModel
    {
        public SpinEditFeatureModel(ISelectionFeatureSchema schema)
            : base(schema)
        {
        }
        public SpinEditFeatureModel(ISelectionFeatureSchema schema,int minLength = 1, int maxLength = 1)
            : base(schema, minLength, maxLength)
        {
        }

        public string IncrementButtonHelpText
        {
            get
            {
                //cast schema and return tool tip if type cast success
                return _schema is SpinEditFeatureSchema ? ((SpinEditFeatureSchema)_schema).IncrementButtonHelpText : string.Empty;
            }
        }
        public string DecrementButtonHelpText
        {
            get
            {
                //cast schema and return tool tip if type cast success
                return _schema is SpinEditFeatureSchema ? ((SpinEditFeatureSchema)_schema).DecrementButtonHelpText : string.Empty;
            }
        }
    }
}
