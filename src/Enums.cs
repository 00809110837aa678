/*
 * Field data kinds and the WinForms control kinds that edit fields, both numbered from 1.
 */
using System;
using TXTextControl;

namespace StructReport {
    public enum EnDataType {
        Int = 1,
        Decimal,
        String,
        DateTime,
    }

    public enum EnControlType {
        TextBox = 1,
        CheckBox,
        Combobox,
        DateTimePicker,
        RadioButton,
    }
}
