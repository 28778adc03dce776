/*
 * Edits one string property in a text box and reports committed changes through the base update
 * callback. Initialize hooks Enter and focus loss to AcceptValue. SetTextValue shows a value
 * without any name check, and SetUniqueNameCheck turns on uniqueness checking for later edits.
 * When a check object is set, a committed edit releases the old name, is replaced by a generated
 * name if its own is taken, and is then registered.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Evlerio.Utilities;

namespace Evlerio.Windows.Utilities
{
    public class StringInputBox : InputTextBox
    {
        private const string _nameName = "name";

        private string _text_stored;

        /// <summary>
        /// Every SetTextValue clears this, so SetUniqueNameCheck must be called after SetTextValue
        /// for the next edit to be checked.
        /// </summary>
        EvlerioUniqueObjectName _namecheckobj;

        public StringInputBox()
        {

        }

        // max and min default, so the editor's three-argument call reaches this set-up (and an override of it).
        public virtual void Initialize(EvlerioPropertyType type, StackPanel maingrid, string objname, int max = 0, int min = 0)
        {
            base.Initialize(type, maingrid, objname);
            if ((maingrid == null) || (objname == null) || (objname == ""))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, Strings.LogError_Invalid_RegisteredSubSystem);
                return;
            }
            if (this._textbox != null)
            {
                _textbox.PreviewKeyDown += new KeyEventHandler(this.PreviewKeyDown);
                this._textbox.LostFocus += new RoutedEventHandler(this.LostFocus);
            }
        }

        /// <summary>
        /// Sets both the shown and the stored text, so leaving the box unchanged later sends no
        /// update.
        /// </summary>
        public void SetTextValue(string value)
        {
            if (_textbox != null)
            {
                // when changing name due to switch channel, no double check is needed
                _text_stored = value;
                this._textbox.Text = _text_stored;
            }
            this._namecheckobj = null;
        }

        public void SetUniqueNameCheck(EvlerioUniqueObjectName uniqueNameObj)
        {
            this._namecheckobj = uniqueNameObj;
        }

        public void AcceptValue()
        {
            string data;
            EvlerioPropertyData param = null;
            if (_textbox == null)
            {
                return;
            }

            if (this.CheckNotSameValue(this._textbox.Text)) return;

            try
            {
                data = this._textbox.Text;
                // && binds tighter than ||, so an update is sent when a multi-edit holds differing
                // values, even if the text is unchanged, or when the text differs from the stored
                // value.
                if (_isMultiEdit && !_isSameData || (data != _text_stored))
                {
                    if (this._namecheckobj != null)
                    {
                        // release the previous name, so the value may keep it
                        this._namecheckobj.RemoveObjectName(_text_stored);
                        // An empty entry becomes the shared placeholder name before the uniqueness
                        // check.
                        if ((data == null) || (data == ""))
                        {
                            data = Evlerio.Utilities.Strings.text_none;
                        }
                        // check name uniqueness
                        if (this._namecheckobj.IsObjectNameUsed(data))
                        {
                            // Example: if the user types a name another object already holds, the
                            // generated name replaces it both in the box and in the update that is
                            // sent.
                            data = this._namecheckobj.GenerateName(data);
                            this._textbox.Text = data;
                        }

                        // update unique name registry with new name
                        this._namecheckobj.AddObjectName(data);
                    }
                    _text_stored = data;
                    param = new EvlerioPropertyData(_type);
                    // The update carries no check objects and is not read-only; its editor type
                    // comes from the base.
                    param.AddProperty(data, false, null, null);
                    this.InvokeUpdatedCallback(param);
                }
            }
            catch (Exception e)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, String.Format(Strings.LogWarn_exception + "{0}", e));
                // Restores the display: the multiple-values marker while the items still differ,
                // otherwise the last stored text.
                if (_isMultiEdit && !_isSameData)
                    this.SetMultipleDataValue();
                else
                    this._textbox.Text = _text_stored;
            }
        }

        private void LostFocus(object sender, RoutedEventArgs e)
        {
            this.AcceptValue();
        }

        private void PreviewKeyDown(object o, KeyEventArgs e)
        {
            if ((e.Key == Key.Return))
            {
                this.AcceptValue();
                // Return is marked handled so the text box does not process it further after the
                // commit.
                e.Handled = true;
            }
        }
    }
}
