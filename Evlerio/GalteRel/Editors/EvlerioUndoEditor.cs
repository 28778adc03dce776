/*
 * Keeps a stack of undo entries for editors derived from this control. Each entry is a Hashtable
 * holding an action and a cloned component snapshot. UNDO_START entries hold only the action and
 * mark the start of a group. PushUndoBufferStart adds a marker, but never two in a row.
 * PushUndoBuffer adds a snapshot and collapses repeated MODIFY entries for the same component.
 * PopUndoBuffer removes one entry and reports false on a marker or an empty stack, while
 * PopUndoStart strips markers from the top. While _undoing is true, no push takes effect.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Evlerio.Utilities;
using Evlerio.Windows.Utilities;
using Evlerio.ObjectID;
using Evlerio.GalteRel.Containers;


namespace Evlerio.GalteRel.Editors {
    public class EvlerioUndoEditor : System.Windows.Controls.Control {

        /// <summary>
        /// Blocks pushes while an undo is being applied. This class only ever clears it.
        /// </summary>
        protected bool _undoing;
        /// <summary>
        /// Untyped stack. Every entry is a Hashtable keyed by UndoHashDefinition.
        /// </summary>
        protected Stack _undoStack = new Stack();

        #region Constructor
        //-------------------------------------------
        public EvlerioUndoEditor() {
            _undoing = false;
            _undoStack.Clear();
        }

        #endregion

        #region Undo Methods
        //-----------------------------------
        // Adds a deep copy of the EvlerioObject
        // to the undo stack
        // Only if there is a change to the component
        protected void PushUndoBuffer(EvlerioComponent xobject, UndoActionDefinition action) {
            Hashtable undoEntry = new Hashtable(3);

            Hashtable lastEntry = null;
            EvlerioComponent lastComp = null;

            if (_undoing || _undoStack == null || xobject == null) {
                EvlerioLogger.Log(1, string.Format("EvlerioUndoEditor->PushUndoBuffer: " +
                    "skipping undo buffer setting. Undoing {0}, Stack Null {1}, Object Null {2}", _undoing,
                _undoStack == null, xobject == null));
                return;
            }

            // The snapshot target is built by the factory with the same project container and
            // object type as the source.
            EvlerioComponent tempObject = (EvlerioComponent)ComponentFactory.CreateComponent(xobject.GetProjectContainer(), xobject.GetEvlerioObjectType());
            // Consecutive MODIFY pushes for the same component keep only the first snapshot, which
            // holds the state before the whole series. Modifying component 7 three times in a row
            // adds one entry. A marker or a different component on top lets a new entry through.
            if (action == UndoActionDefinition.MODIFY && _undoStack.Count > 0) {
                lastEntry = (Hashtable)_undoStack.Peek();
                if (lastEntry != null
                    //Ignore UNDO_START, since it doesn't have any objects in it
                    && (UndoActionDefinition)lastEntry[UndoHashDefinition.OBJECT_ACTION] != UndoActionDefinition.UNDO_START
                    //Only applies to the same modification action as last one 
                    && (UndoActionDefinition)lastEntry[UndoHashDefinition.OBJECT_ACTION] == action) {
                    lastComp = (EvlerioComponent)lastEntry[UndoHashDefinition.OBJECT];
                    //If it is the same object, don't put in the undo stack any more
                    if(lastComp != null && lastComp.GetObjectComponentID() == xobject.GetObjectComponentID()) return;
                }
            }

            // EvlerioObjectClone copies from xobject into tempObject, so the entry holds the state
            // at push time.
            xobject.EvlerioObjectClone(tempObject);
            undoEntry[UndoHashDefinition.OBJECT_ACTION] = action;
            undoEntry[UndoHashDefinition.OBJECT] = tempObject;

            _undoStack.Push(undoEntry);
        }

        //-----------------------------------
        protected void PushUndoBufferStart() {
            Hashtable undoEntry;
            Hashtable undoStart = new Hashtable(1);

            if (_undoing || _undoStack == null) {
                return;
            }

            //Don't allow the undo stack manager to put multiple UNDO_START in the stack
            if (_undoStack.Count > 0) {
                undoEntry = (Hashtable)_undoStack.Peek();
                // A marker already on top makes a second one redundant.
                if (undoEntry != null && (UndoActionDefinition)undoEntry[UndoHashDefinition.OBJECT_ACTION] == UndoActionDefinition.UNDO_START) return;
            }

            undoStart[UndoHashDefinition.OBJECT_ACTION] = UndoActionDefinition.UNDO_START;
            _undoStack.Push(undoStart);
        }

        //-----------------------------------
        protected bool PopUndoBuffer(ref UndoActionDefinition action, ref EvlerioComponent xobject) {
            Hashtable undoEntry = null;

            if (_undoStack == null || _undoStack.Count <= 0) {
                return false;
            }

            undoEntry = (Hashtable)_undoStack.Pop();
            // A marker on top is consumed, yet false is returned, so one call ends the group
            // without yielding an object.
            if (undoEntry == null || (UndoActionDefinition)undoEntry[UndoHashDefinition.OBJECT_ACTION] == UndoActionDefinition.UNDO_START) {
                return false;
            }

            // Both out values are set only when a real entry was popped.
            action = (UndoActionDefinition)undoEntry[UndoHashDefinition.OBJECT_ACTION];
            xobject = (EvlerioComponent)undoEntry[UndoHashDefinition.OBJECT];

            return true;
        }

        //-----------------------------------
        protected void PopUndoStart() {
            Hashtable undoEntry;

            if (_undoStack == null) {
                return;
            }

            // Removes every consecutive marker from the top and stops at the first entry that
            // holds an object.
            while (_undoStack.Count > 0) {
                undoEntry = (Hashtable)_undoStack.Peek();
                if (undoEntry == null || (UndoActionDefinition)undoEntry[UndoHashDefinition.OBJECT_ACTION] != UndoActionDefinition.UNDO_START) {
                    return;
                }
                undoEntry = (Hashtable)_undoStack.Pop();
            }
        }

        //-----------------------------------
        //Returns true if there is nothing in the undo buffer
        protected bool IsUndoBufferEmpty() {
            Hashtable undoEntry = null;
            if (_undoStack == null || _undoStack.Count <= 0) {
                return true;
            }
            else if (_undoStack.Count == 1) {
                undoEntry = (Hashtable)_undoStack.Peek();
                if (undoEntry != null && (UndoActionDefinition)undoEntry[UndoHashDefinition.OBJECT_ACTION] == UndoActionDefinition.UNDO_START) {
                    return true;
                }
            }

            return false;
        }

        protected void ClearUndoBuffer() {
            if (_undoStack != null) _undoStack.Clear();
            // Clearing also resets the undoing flag, so pushes work again afterwards.
            _undoing = false;
        }

        #endregion

        #region Resource Management
        //-----------------------------------
        public virtual void Cleanup() {
            ClearUndoBuffer();
        }
        #endregion

    }
}
