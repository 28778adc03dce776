/*
 * Provides text-box editors for object properties in a WPF panel and reports accepted edits
 * through the PropertyUpdated event. PropertyInputUI stores the property type, the multi-edit
 * flags and the handler list. InputTextBox finds its TextBox by name in the given StackPanel and
 * switches it between editable and faded. Int16InputTextBox adds a min and max range and screens
 * key presses. On Enter or lost focus it parses the text into a short, checks it and raises the
 * event with an EvlerioPropertyData built from the stored type. Its five-argument Initialize has
 * to run before SetTextValue, and SetMultiEdit decides how the next edits are judged.
 */
using Evlerio.Event;
using Evlerio.Utilities;
using System;
using System.Resources;
using System.Runtime.CompilerServices;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Media.TextFormatting;
using System.Xml.XPath;

#nullable disable
namespace Evlerio.Windows.Utilities;

/// <summary>
/// Base for property editors. Subclasses bind a control and report edits through PropertyUpdated,
/// carrying the EvlerioPropertyType given to Initialize.
/// </summary>
public class PropertyInputUI
{
    protected const double NON_EDITABLE_OPACITY = 0.3;
    protected const double EDITABLE_OPACITY = 1.0;
    /// <summary>
    /// Shown in place of a value when several edited objects differ; text equal to it is never
    /// parsed.
    /// </summary>
    public const string NOT_SELECTED_VALUE = "<-->";
    protected EvlerioPropertyType _type;
    /// <summary>
    /// With _isMultiEdit set and _isSameData clear, ProcessData skips both the range check and the
    /// changed-value check.
    /// </summary>
    protected bool _isMultiEdit;
    protected bool _isSameData;
    private PropertyUpdatedEventHandler PropertyUpdatedEvent;

    public event PropertyUpdatedEventHandler PropertyUpdated
    {
        // Synchronized locks this instance, so concurrent subscribe and unsubscribe calls do not
        // lose a handler.
        [MethodImpl(MethodImplOptions.Synchronized)]
        add
        {
            PropertyUpdatedEvent = (PropertyUpdatedEventHandler)Delegate.Combine(PropertyUpdatedEvent, value);
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove
        {
            PropertyUpdatedEvent = (PropertyUpdatedEventHandler)Delegate.Remove(PropertyUpdatedEvent, value);
        }
    }

    /// <summary>
    /// The base only records the type that each update carries; the panel and name are for
    /// subclasses.
    /// </summary>
    public virtual void Initialize(EvlerioPropertyType type, StackPanel maingrid, string objname)
    {
        _type = type;
    }

    public virtual void SetEditable(bool edit)
    {
    }

    public virtual void SetMultipleDataValue()
    {
    }

    public void SetMultiEdit(bool multiEdit, bool sameData)
    {
        _isMultiEdit = multiEdit;
        _isSameData = sameData;
    }

    /// <summary>
    /// True means the text holds no real value, either null or the placeholder, and ProcessData
    /// then does nothing.
    /// </summary>
    protected bool CheckNotSameValue(string value)
    {
        if (value == null || value == NOT_SELECTED_VALUE)
        {
            return true;
        }
        return false;
    }

    protected void InvokeUpdatedCallback(EvlerioPropertyData data)
    {
        // Reading the delegate once into a local keeps an unsubscribe between the check and the
        // call from leaving it null.
        PropertyUpdatedEventHandler propertyUpdatedEvent = PropertyUpdatedEvent;
        // Null data or no subscribers means nothing is raised.
        if (data != null && propertyUpdatedEvent != null)
        {
            EvlerioPropertyUpdatedEventArgs e = new EvlerioPropertyUpdatedEventArgs(data);
            propertyUpdatedEvent(this, e);
        }
    }
}

public class InputTextBox : PropertyInputUI
{
    protected TextBox _textbox;

    public override void Initialize(EvlerioPropertyType type, StackPanel maingrid, string objname)
    {
        // Runs first, so the type is stored even when the argument check below returns early.
        base.Initialize(type, maingrid, objname);
        if (maingrid == null || objname == null || objname == "")
        {
            EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Method is called with null argument!");
            return;
        }
        // The control is looked up only once; a later Initialize with another name keeps the first
        // TextBox.
        if (_textbox == null)
        {
            // FindName searches the panel's name scope, and the as cast gives null when the
            // element found is not a TextBox.
            _textbox = maingrid.FindName(objname) as TextBox;
        }
        if (_textbox == null)
        {
            EvlerioLogger.Log(
                EvlerioLogger.LOG_ERROR, string.Format("No input control for astrixed element: {0}", objname));
        }
    }

    public override void SetMultipleDataValue()
    {
        if (_textbox != null)
        {
            _textbox.Text = "<-->";
        }
    }

    public override void SetEditable(bool edit)
    {
        base.SetEditable(edit);
        if (_textbox != null)
        {
            _textbox.IsEnabled = edit;
            // The literals equal EDITABLE_OPACITY and NON_EDITABLE_OPACITY.
            _textbox.Opacity = (edit ? 1.0 : 0.3);
        }
    }
}

public class Int16InputTextBox : InputTextBox
{
    /// <summary>
    /// m_lastValue is the last accepted value and starts at 0. Typing 0 before any SetTextValue call
    /// raises no update.
    /// </summary>
    private short m_lastValue;
    private short m_max;
    private short m_min;

    /// <summary>
    /// An overload, not an override: it runs the TextBox lookup, then sets the range and adds the
    /// key and focus handlers. Each successful call subscribes the handlers again.
    /// </summary>
    public void Initialize(EvlerioPropertyType type, StackPanel maingrid, string objname, short max, short min)
    {
        base.Initialize(type, maingrid, objname);
        if (maingrid == null || objname == null || objname == "")
        {
            EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Failed to initialize 16bit integer UI - Null pointer exceptioin");
            return;
        }
        // min has to be strictly below max. On failure the bounds keep their earlier values, which
        // start at 0 and 0 so SetTextValue then accepts only 0, and no handlers are attached.
        if (max == min || min > max)
        {
            EvlerioLogger.Log(
                EvlerioLogger.LOG_ERROR, string.Format("Failed to initialize 16bit integer UI - Invalid max({0}) and min({1})", max, min));
            return;
        }
        this.m_max = max;
        this.m_min = min;
        if (_textbox == null)
        {
            return;
        }
        TextBox textbox = _textbox;
        textbox.KeyDown += TextBoxKeyDown;
        TextBox textbox2 = _textbox;
        textbox2.LostFocus += TextBoxLostFocus;
    }

    public void SetTextValue(short value)
    {
        // An out-of-range value is reported and dropped, leaving both text and m_lastValue unchanged.
        if (value > this.m_max || value < this.m_min)
        {
            EvlerioLogger.Log(
                EvlerioLogger.LOG_ERROR, string.Format("Out of range value: value[{2}] is not in range of max[{0}] and min[{1}] ", this.m_max, this.m_min, value));
            return;
        }
        if (_textbox != null)
        {
            // ProcessData compares new input against m_lastValue, so a value set here does not come back
            // as an update.
            this.m_lastValue = value;
            _textbox.Text = this.m_lastValue.ToString();
        }
    }

    public void SetMax(short max)
    {
        // The new bound is stored before the check, so an invalid pair is kept and only logged.
        this.m_max = max;
        if (this.m_max == this.m_min || this.m_min > this.m_max)
        {
            EvlerioLogger.Log(
                EvlerioLogger.LOG_ERROR, string.Format("Invalid max({0}) and min({1})", this.m_max, this.m_min));
        }
    }

    public void SetMin(short min)
    {
        this.m_min = min;
        if (this.m_max == this.m_min || this.m_min > this.m_max)
        {
            EvlerioLogger.Log(
                EvlerioLogger.LOG_ERROR, string.Format("Invalid max({0}) and min({1})", this.m_max, this.m_min));
        }
    }

    /// <summary>
    /// For min 0, max 100 and last value 5: typing 120 logs and puts 5 back, typing 7 raises an
    /// update and stores 7, and typing 7 again raises nothing.
    /// </summary>
    private void ProcessData()
    {
        if (_textbox == null)
        {
            return;
        }
        if (CheckNotSameValue(_textbox.Text))
        {
            return;
        }
        short previousValue = this.m_lastValue;
        try
        {
            // Empty or non-numeric text, and values outside -32768 to 32767 such as 40000, throw
            // here and go to the catch.
            short num = short.Parse(_textbox.Text);
            // A differing multi-edit accepts any value that parses, even one outside min and max.
            if ((_isMultiEdit && !_isSameData) || (num >= this.m_min && num <= this.m_max))
            {
                // The event fires only when the value changes, or in a differing multi-edit.
                if ((_isMultiEdit && !_isSameData) || this.m_lastValue != num)
                {
                    this.m_lastValue = num;
                    EvlerioPropertyData evlerioPropertyData = new EvlerioPropertyData(_type);
                    evlerioPropertyData.AddProperty(num, false, null, null);
                    InvokeUpdatedCallback(evlerioPropertyData);
                }
            }
            else
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Min/Max value error happend.");
                // Out of range: the last accepted value is put back and no event is raised.
                _textbox.Text = this.m_lastValue.ToString();
            }
        }
        catch (Exception ex)
        {
            this.m_lastValue = previousValue; // back to the value from before this edit
            EvlerioLogger.Log(
                EvlerioLogger.LOG_ERROR, string.Format("Failed to parse 16bit int data, Exception={0}", ex.Message));
            // In a differing multi-edit the placeholder comes back instead of a number.
            if (_isMultiEdit && !_isSameData)
            {
                SetMultipleDataValue();
            }
            else
            {
                _textbox.Text = this.m_lastValue.ToString();
            }
        }
    }

    private void TextBoxLostFocus(object sender, RoutedEventArgs e)
    {
        ProcessData();
    }

    private void TextBoxKeyDown(object sender, KeyEventArgs e)
    {
        if (_textbox == null)
        {
            return;
        }
        if (e.Key == Key.Return)
        {
            // Enter commits the text the same way losing focus does.
            ProcessData();
            e.Handled = true;
        }
        else if (!(((e.Key >= Key.D0 && e.Key <= Key.D9) || (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9)) || ((e.Key == Key.OemMinus || e.Key == Key.Subtract) && _textbox.Text.Length <= 1)))
        {
            // Only top-row and keypad digits pass, plus minus while the text has at most one
            // character; any other key is logged and marked handled.
            EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Not a number");
            e.Handled = true;
        }
    }
}
