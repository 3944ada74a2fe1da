using App.Panels;
using Support;

namespace App.Backup
{
    internal class FormFieldFactory
    {
        public const int DefaultNameLength = 30;

        public const int MaxNameLength = 150;

        public static FormField CreateVariableField(string label = "Variable", string[] values = null, int maxLength = 0)
        {
            FormField field = new FormField(label, false, true);
            field.SetCaseSensitive(false);
            field.AddRule(new LengthValidator(1, (maxLength <= 0) ? DefaultNameLength : maxLength, Strings.Empty()));
            if (values != null && values.Length != 0)
            {
                field.AddRule(new ListValidator(values, Strings.Empty(), true));
            }
            field.AddRule(new RegexValidator(Strings.VariableNamePattern(), Strings.Empty()));
            return field;
        }

        public static FormField CreateNumberField(string label = "Number")
        {
            FormField field = new DelimitedListField(label, false, true);
            field.AddRule(new DoubleRangeValidator(1.0, 1000.0, true, Strings.Empty()));
            field.AddRule(new RegexValidator(Strings.IntegerPattern(), Strings.Empty()));
            field.AddTransform(new RemoveTextTransform());
            return field;
        }

        public static FormField CreateIntegerField(string label = "Number", int min = 1, int max = 1000)
        {
            FormField field = new FormField(label, false, true);
            field.AddRule(new DoubleRangeValidator(min, max, true, Strings.Empty()));
            field.AddRule(new RegexValidator(Strings.IntegerPattern(), Strings.Empty()));
            field.AddTransform(new RemoveTextTransform());
            return field;
        }

        public static FormField CreateDecimalField(string label = "Number", float min = 1f, float max = 1000f)
        {
            FormField field = new FormField(label, false, true);
            field.AddRule(new DoubleRangeValidator(min, max, true, Strings.Empty()));
            field.AddRule(new RegexValidator(Strings.DecimalPattern(), Strings.Empty()));
            field.AddTransform(new RemoveTextTransform());
            return field;
        }

        public static FormField CreateShortTextField()
        {
            FormField field = new FormField(Strings.ShortTextLabel(), false, true);
            field.AddRule(new LengthValidator(2, 50, Strings.Empty()));
            field.AddRule(new RegexValidator(Strings.ShortTextPattern(), Strings.Empty()));
            return field;
        }

        public static FormField CreateTextField(string label = "Name", int minLength = 2, int maxLength = 100, string pattern = "^[\\w]+[\\w\\s\\-]*$")
        {
            FormField field = new FormField(label, false, true);
            field.SetCaseSensitive(false);
            field.AddRule(new LengthValidator(minLength, maxLength, Strings.Empty()));
            field.AddRule(new RegexValidator(pattern, Strings.Empty()));
            return field;
        }

        public static FormField CreateIdentifierField(string label = "Name", int minLength = 1, int maxLength = 50, string pattern = "^\\w+$")
        {
            FormField field = new DelimitedListField(label, false, true);
            field.AddRule(new LengthValidator(minLength, maxLength, Strings.Empty()));
            field.AddRule(new RegexValidator(pattern, Strings.Empty()));
            field.AddTransform(new RemoveTextTransform());
            return field;
        }

        public static FormField CreateChoiceField(string label, string[] values, int maxLength = 0, string pattern = "^[\\w]+[\\w\\s\\-]*$")
        {
            DelimitedListField field = new DelimitedListField(label, false, true);
            field.SetCaseSensitive(false);
            field.AddRule(new LengthValidator(1, (maxLength <= 0) ? DefaultNameLength : maxLength, Strings.Empty()));
            if (values != null && values.Length != 0)
            {
                field.AddRule(new ListValidator(values, Strings.Empty(), false));
            }
            field.AddTransform(new RemoveTextTransform());
            field.AddRule(new RegexValidator(pattern, Strings.Empty()));
            return field;
        }

        public static FormField CreateCodeField()
        {
            FormField field = new FormField(Strings.CodeLabel(), false, true);
            field.SetCaseSensitive(false);
            int length = 15;
            field.AddRule(new LengthValidator(length, length, Strings.Empty()));
            field.AddRule(new RegexValidator(Strings.CodePattern(), Strings.Empty()));
            field.AddTransform(new RemoveTextTransform());
            field.AddTransform(new UpperCaseTransform());
            return field;
        }

        public static FormField CreateDescriptionField()
        {
            string pattern = Strings.DescriptionPattern();
            FormField field = new FormField(Strings.DescriptionLabel(), false, true);
            field.SetCaseSensitive(false);
            field.AddRule(new LengthValidator(2, 100, Strings.Empty()));
            field.AddRule(new RegexValidator(pattern, Strings.Empty()));
            return field;
        }
    }
}
