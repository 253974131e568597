/*
 * Adapts delegates to WPF's ICommand and lets an event trigger run a command. My_Command runs a
 * parameterless Action and My_Command<T> runs an Action<T>. Each is gated by an optional predicate
 * that CanExecute consults; without a predicate, CanExecute returns true. EventCommand is a
 * trigger action whose Invoke passes either its bound CommandParameter or the event's own argument
 * to Command, and runs it only if CanExecute allows.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace Library_For_All
{
         [Serializable]
    /// <summary>
    /// 處理毫無參數的Command
    /// </summary>
    public  class My_Command : ICommand
    {
        #region ICommand 成員
        // ICommand要用的事件
        public event EventHandler CanExecuteChanged
        {
            // Handlers reach CommandManager.RequerySuggested only if Func_Command is already set
            // when the handler is added. The predicate must therefore be assigned before a control
            // subscribes, or the control never re-queries CanExecute.
            add
            {
                //如果Func_Command有值的話才註冊
                //而註冊的方法為CommandManager.RequerySuggested
                //RequerySuggested方法會尋找註冊過CanExecuteChanged事件的Command
                //自動呼叫CanExecute方法
                if (Func_Command != null)
                    CommandManager.RequerySuggested += value;
            }
            remove
            {
                // Removal also checks Func_Command, so it must still be set when the handler is
                // removed.
                if (Func_Command != null)
                    CommandManager.RequerySuggested -= value;
            }
        }

        //ICommand要實作的方法
        public bool CanExecute(object parameter)
        {
           return Func_Command == null ? true : Func_Command();
        }

            /// <param name="ACT"> Action 因爲沒有參數，所以要套用有參數版本，不要套用空值版本，不然會啟用 無參數的執行</param>
        public My_Command(Action ACT)
        {

            // Only the action is set here; Func_Command, when needed, is assigned to the public
            // field before the command is bound.
            Action_Command = ACT;
        }
        public My_Command()
        {

        
        }
        //ICommand要實作的方法
        public void Execute(object parameter)
        {

            // With no Action_Command, Execute does nothing even when CanExecute returned true.
            if (Action_Command != null)
            {
                Action_Command();

            }
        }

        #endregion

        //要執行的方法
        public Action Action_Command;

        //判斷要不要執行的方法
        public Func<bool> Func_Command;


  
    }
       [Serializable]
    /// <summary>
    /// 處理具有單一參數的Command
    /// </summary>
    /// <typeparam name="T">指定參數的型別</typeparam>
    public class My_Command<T> : ICommand
    {
        #region ICommand 成員

        // ICommand要用的事件
        public event EventHandler CanExecuteChanged
        {
            add
            {
                //如果Func_Command有值的話才註冊
                //而註冊的方法為CommandManager.RequerySuggested
                //RequerySuggested方法會尋找註冊過CanExecuteChanged事件的Command
                //再呼叫CanExecute方法
                if (Func_Command != null)
                    CommandManager.RequerySuggested += value;
            }
            remove
            {
                if (Func_Command != null)
                    CommandManager.RequerySuggested -= value;
            }
        }

        //ICommand要實作的方法
        public bool CanExecute(object parameter)
        {
            // A null parameter reaches the predicate as default(T). Any other value must already
            // be a T, or the cast throws InvalidCastException.
            return Func_Command == null ? true : Func_Command(parameter == null ? default(T) : (T)parameter);
        }

        //ICommand要實作的方法
        public void Execute(object parameter)
        {

            if (Action_Command != null)
            {
                // Unlike CanExecute, Execute casts null directly, so a null parameter arrives as
                // null for a reference-type T and throws for a value-type T.
                Action_Command((T)parameter);
            }

        }



        #endregion

        //要執行的方法
        public Action<T> Action_Command;

        //判斷要不要執行的方法
        public Predicate<T> Func_Command;

        /// <param name="ACT">  Action&lt;T&gt;  因爲沒有參數，所以要套用有參數版本，不要套用空值版本，不然會啟用 無參數的執行</param>
        public My_Command(Action<T> ACT)
        {

            Action_Command = ACT ;
        }

        public My_Command()
        {


        }
    }

    public class EventCommand : TriggerAction<DependencyObject>
    {
        /// <summary>
        /// Registering Command and CommandParameter as dependency properties lets XAML bind them.
        /// </summary>
        public static readonly DependencyProperty CommandProperty
            = DependencyProperty.Register("Command", typeof(ICommand), typeof(EventCommand), new PropertyMetadata(null));

        public static readonly DependencyProperty CommandParameterProperty
            = DependencyProperty.Register("CommandParameter", typeof(object), typeof(EventCommand), new PropertyMetadata(null));

        //執行的指令
        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        //指令所需要的參數
        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        //觸發事件時運作的方法
        protected override void Invoke(object parameter)
        {
            //如果參數有指定的話
            if (CommandParameter != null)
            {
                // A set CommandParameter replaces the event argument the trigger passed in; a null
                // one leaves that argument in place.
                parameter = CommandParameter;
            }

            //判斷Command是否有值，而且可以執行的話
            if (Command != null && Command.CanExecute(parameter))
            {
                //執行Command且傳入參數
                Command.Execute(parameter);
            }
        }
    }
}
