/*
 * Keeps an undo history as a stack of Hashtables, each holding an action and, except for
 * UNDO_START markers, an object. UNDO_START entries mark where one undoable group begins. A caller
 * pushes a marker, then records each change with PushUndoBuffer. Undoing pops entries with
 * PopUndoBuffer until it reaches a marker. While _undoing is set, every push is ignored, so
 * replaying an undo records nothing. The multi-object flag lets several objects share one marker.
 */
using System;
using System.Xml.XPath; 
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using Evlerio.ObjectID;
using Evlerio.Utilities;

namespace Evlerio.GalteRel.Containers {
    public class EvlerioUndoContainer : EvlerioConnectivityComponent
    {

        /// <summary>
        /// While true, PushUndoBuffer and PushUndoBufferStart return at once, so changes made while
        /// replaying undo entries are not recorded; within this class it is only ever reset to
        /// false.
        /// </summary>
        protected bool _undoing;
        /// <summary>
        /// Set after PushUndoBufferMultiObjectStart has pushed its marker. While it is set,
        /// PushUndoBufferStart pushes nothing, so every object changed until
        /// StopUndoBufferMultiObject falls under one marker.
        /// </summary>
        protected bool _multiObject;
        /// <summary>
        /// Holds Hashtables keyed by UndoHashDefinition. OBJECT_ACTION is set on every entry,
        /// OBJECT on every entry except markers. The stack is non-generic, so every Peek and Pop is
        /// cast back to Hashtable.
        /// </summary>
        protected Stack _undoStack = new Stack(); 
 
        public EvlerioUndoContainer()
        {
            _undoing = false; 
            _undoStack.Clear(); 
        }

        /// <summary>
        /// Runs of MODIFY on the same object collapse into the first snapshot, so undo returns to
        /// the state before the run. For example, modifying component 5 twice in a row pushes one
        /// entry, while modifying 5 and then 6 pushes two.
        /// </summary>
        protected void PushUndoBuffer(EvlerioBaseObject xobject, UndoActionDefinition action)
        {
            Hashtable newHash = new Hashtable(3);
            Hashtable lastHash = null;
            EvlerioBaseObject lastObject;
            EvlerioBaseObject currentObject = null;

            if (_undoStack == null || xobject == null) {
                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "EvlerioUndoEditor->PushUndoBuffer: skipping undo buffer setting. Stack Null " + (_undoStack == null) + ", Object Null " + (xobject == null));
                return;
            }

            if (_undoing) {
                return; 
            }

            // Only the top entry is compared, and a marker on top ends the run, so each new group
            // gets its own snapshot even for the same object.
            if (action == UndoActionDefinition.MODIFY && _undoStack.Count > 0) {

                lastHash = (Hashtable)_undoStack.Peek(); 
            
                if (lastHash != null && (UndoActionDefinition)lastHash[UndoHashDefinition.OBJECT_ACTION] != UndoActionDefinition.UNDO_START && 
                    (UndoActionDefinition)lastHash[UndoHashDefinition.OBJECT_ACTION] == action) {
                    currentObject = (EvlerioBaseObject)lastHash[UndoHashDefinition.OBJECT]; 

                    // Entries collapse only when both objects have the same type and are both
                    // components with equal component IDs or both links with equal link IDs.
                    if (currentObject != null && currentObject.GetEvlerioObjectType() == xobject.GetEvlerioObjectType()) {

                        if (xobject is EvlerioComponent && currentObject is EvlerioComponent) { 
                            if (((EvlerioComponent)currentObject).GetObjectComponentID() == ((EvlerioComponent)xobject).GetObjectComponentID()) {
                                return; 
                            }
                        } else if (xobject is EvlerioLink && currentObject is EvlerioLink) {
                            if (((EvlerioLink)currentObject).GetLinkID() == ((EvlerioLink)xobject).GetLinkID()) {
                                return; 
                            }                    
                        }
                    }
                }
            }

            // For MODIFY, a fresh factory-built object of the same type receives a copy of the
            // object's current state, so later edits to the live object leave the saved state
            // unchanged. Every other action stores the live object reference itself.
            if (action == UndoActionDefinition.MODIFY) {

                lastObject = ComponentFactory.CreateComponent(_projectContainer, xobject.GetEvlerioObjectType());
                xobject.EvlerioObjectClone(lastObject);
                    
            } else {
                lastObject = xobject; 
            }

            newHash[UndoHashDefinition.OBJECT_ACTION] = action; 
            newHash[UndoHashDefinition.OBJECT] = lastObject; 

            _undoStack.Push(newHash); 
        }

        /// <summary>
        /// Pushes a group marker but never stacks two markers in a row, so starting a group twice
        /// with no recorded change leaves a single marker.
        /// </summary>
        protected void PushUndoBufferStart()
        {
            Hashtable lastHash;
            Hashtable newHash = new Hashtable(1);

            if (_undoing || _undoStack == null) {
                return;
            }

            if (_multiObject) {

            } else {

                if (_undoStack.Count > 0) {
                    lastHash = (Hashtable)_undoStack.Peek(); 
                    if (lastHash != null && (UndoActionDefinition)lastHash[UndoHashDefinition.OBJECT_ACTION] == UndoActionDefinition.UNDO_START) {
                        return;
                    }
                }

                newHash[UndoHashDefinition.OBJECT_ACTION] = UndoActionDefinition.UNDO_START;
                _undoStack.Push(newHash);
            }            
        }

        protected void PushUndoBufferMultiObjectStart()
        {
            // The marker is pushed before the flag is set; in the reverse order the flag would
            // make this push a no-op.
            PushUndoBufferStart(); 
            _multiObject = true; 
        }

        protected void StopUndoBufferMultiObject()
        {
            _multiObject = false; 
        }

        /// <summary>
        /// Returns false on an empty stack or when the popped entry is a marker, and that marker
        /// stays consumed. Calling this until it returns false undoes one group. For example, with
        /// START, MODIFY A, ADD B (B on top), it returns B, then A, then pops START and returns
        /// false.
        /// </summary>
        protected Boolean PopUndoBuffer(ref UndoActionDefinition action, ref EvlerioBaseObject xobject)
        {
            Hashtable hash = null; 

            if (_undoStack == null || _undoStack.Count <= 0) {
                return false; 
            }

            hash = (Hashtable)_undoStack.Pop();
            if (hash == null || (UndoActionDefinition)hash[UndoHashDefinition.OBJECT_ACTION] == UndoActionDefinition.UNDO_START)
            {
                return false; 
            }

            action = (UndoActionDefinition)hash[UndoHashDefinition.OBJECT_ACTION]; 
            xobject = (EvlerioBaseObject)hash[UndoHashDefinition.OBJECT]; 
            
            return true; 
        }

        /// <summary>
        /// Discards consecutive markers on top of the stack and stops at the first entry that
        /// records an object.
        /// </summary>
        protected void PopUndoStart()
        {
            if (_undoStack == null) {
                return; 
            }

            Hashtable hash; 

            while (_undoStack.Count > 0)
            {
                hash = (Hashtable)_undoStack.Peek(); 
                if (hash == null || (UndoActionDefinition)hash[UndoHashDefinition.OBJECT_ACTION] != UndoActionDefinition.UNDO_START) {
                    return; 
                }

                hash = (Hashtable)_undoStack.Pop(); 
            }
        }

        /// <summary>
        /// Besides testing, this removes a lone marker. A marker sitting on top of other entries
        /// does not make the buffer count as empty.
        /// </summary>
        protected Boolean IsUndoBufferEmpty()
        {

            Hashtable hash = null; 

            //  If Nothing on the stack 
            if (_undoStack == null || _undoStack.Count <= 0)
            {
                return true; 
            }

            //  Only One item on the stack and it's UNDO_START
            //  This is to catch the situation where user moved an object
            //  to start dragging. However, the mouse didn't move far enough
            //  to trigger the object movement algorithm in the drag thumb 
            if (_undoStack.Count == 1)
            {
                hash = (Hashtable)_undoStack.Peek();
                if (hash != null && (UndoActionDefinition)hash[UndoHashDefinition.OBJECT_ACTION] == UndoActionDefinition.UNDO_START) {
                    _undoStack.Pop();
                    return true;
                }
            }

            return false; 
        }

        protected void ClearUndoBuffer()
        {
            if (_undoStack != null)
            {
                _undoStack.Clear();
            }

            // Clearing also resets _undoing, so the emptied buffer accepts pushes again.
            _undoing = false; 
        }

        public override void Cleanup()
        {
            ClearUndoBuffer(); 
            base.Cleanup(); 
        }

    }
}
