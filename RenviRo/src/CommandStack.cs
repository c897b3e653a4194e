/*
 * Keeps the application's undo and redo history in two shared static stacks of CommandInfo
 * entries. AddUndo and AddSerializeUndo clear the redo stack for each new edit unless IsReplay is
 * set, so a redo replay can push its undo entry without discarding the remaining redo steps. The
 * table variants and every Redo method never clear anything. Each entry stores the element, the
 * operation type and its arguments, plus the table or the before-and-after data tables depending
 * on the method used.
 */
using System.Collections.Generic;
using System.Data;
using System.Windows;

namespace RenviRo
{
    /// <summary>
    /// 撤销、重做命令栈
    /// </summary>
    public static class CommandStack
    {
        /// <summary>
        /// The stacks are typed as object, so code popping entries must cast them to CommandInfo;
        /// neither stack has a size limit.
        /// </summary>
        public static Stack<object> UndoStack = new Stack<object>();
        public static Stack<object> RedoStack = new Stack<object>();
        /// <summary>
        /// 正在撤销、重做（回放时记录的操作不清空重做栈）
        /// </summary>
        public static bool IsReplay = false;

        /// <summary>
        /// 记录一步可撤销的操作：新的编辑清空重做栈，重做回放时不清空
        /// </summary>
        public static void AddUndo(FrameworkElement fe, CommandTypes type, params object[] args)
        {
            if (!IsReplay)
            {
                RedoStack.Clear();
            }
            UndoStack.Push(new CommandInfo { Felement = fe, CommandType = type, Object = args });
        }

        /// <summary>
        /// 记录一步可重做的操作（撤销时调用）
        /// </summary>
        public static void AddRedo(FrameworkElement fe, CommandTypes type, params object[] args)
        {
            RedoStack.Push(new CommandInfo { Felement = fe, CommandType = type, Object = args });
        }

        /// <summary>
        /// 数据绑定的撤销：同时保存操作前后的数据源
        /// </summary>
        public static void AddSerializeUndo(FrameworkElement fe, CommandTypes type, DataTable oldDt, DataTable newDt, params object[] args)
        {
            if (!IsReplay)
            {
                RedoStack.Clear();
            }
            UndoStack.Push(new CommandInfo { Felement = fe, CommandType = type, Object = args, oldDt = oldDt, newDt = newDt });
        }

        /// <summary>
        /// 数据绑定的重做：oldDt 为重做时恢复的数据源
        /// </summary>
        public static void AddSerializeRedo(FrameworkElement fe, CommandTypes type, DataTable oldDt, DataTable newDt, params object[] args)
        {
            RedoStack.Push(new CommandInfo { Felement = fe, CommandType = type, Object = args, oldDt = oldDt, newDt = newDt });
        }

        /// <summary>
        /// 表格属性的撤销：同时保存表格
        /// </summary>
        public static void AddUndoTable(FrameworkElement fe, FrameworkElement table, CommandTypes type, params object[] args)
        {
            // Unlike AddUndo, this leaves the redo stack intact even for a new edit.
            UndoStack.Push(new CommandInfo { Felement = fe, Ftable = table, CommandType = type, Object = args });
        }

        /// <summary>
        /// 表格属性的重做
        /// </summary>
        public static void AddRedoTable(FrameworkElement fe, FrameworkElement table, CommandTypes type, params object[] args)
        {
            RedoStack.Push(new CommandInfo { Felement = fe, Ftable = table, CommandType = type, Object = args });
        }
    }

    /// <summary>
    /// 命令栈中的一步操作
    /// </summary>
    public class CommandInfo
    {
        public FrameworkElement Felement;
        /// <summary>
        /// Set only by the table methods; null otherwise.
        /// </summary>
        public FrameworkElement Ftable;
        public CommandTypes CommandType;
        /// <summary>
        /// Holds the params arguments, or an empty array when the caller passes none.
        /// </summary>
        public object[] Object;
        /// <summary>
        /// Set only by the serialize methods, together with newDt.
        /// </summary>
        public DataTable oldDt;
        public DataTable newDt;
    }
}
