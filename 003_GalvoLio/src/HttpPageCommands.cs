/*
 * Holds one shared set of routed commands for the page list. Each private static field is created
 * once when the class is first used, and each public property only returns its field, so every
 * caller gets the same instance. A RoutedCommand holds no logic of its own. Invoking it raises
 * CanExecute and Executed events that travel through the element tree until a CommandBinding for
 * that same instance handles them. This is why the instances must stay distinct: a binding is
 * matched on the command object, which is how Delete is told apart from DeleteFromGroup.
 */
using System.Windows.Input;

namespace GalvoLio
{
    public static class HttpPageCommands
    {
        /// <summary>
        /// 添加
        /// </summary>
        private static RoutedCommand _append = new RoutedCommand();
        /// <summary>
        /// 修改
        /// </summary>
        private static RoutedCommand _modify = new RoutedCommand();
        /// <summary>
        /// 详细信息
        /// </summary>
        private static RoutedCommand _detail = new RoutedCommand();

        /// <summary>
        /// These commands are static like the three above, so one instance of each exists per
        /// application domain and is shared by every element that refers to it.
        /// </summary>
        private static RoutedCommand _navigateToMark = new RoutedCommand();
        private static RoutedCommand _navigateToDiff = new RoutedCommand();
        private static RoutedCommand _navigateToUrl = new RoutedCommand();
        private static RoutedCommand _navigateToRss = new RoutedCommand();
        private static RoutedCommand _navigateToKeyword = new RoutedCommand();
        private static RoutedCommand _navigateTo = new RoutedCommand();
        /// <summary>
        /// Delete and DeleteFromGroup are separate instances, so a handler bound to one is never
        /// reached by executing the other.
        /// </summary>
        private static RoutedCommand _delete = new RoutedCommand();
        private static RoutedCommand _deleteFromGroup = new RoutedCommand();
        /// <summary>
        /// MoveTo and CopyTo are also distinct objects. A parameter given when either is executed
        /// reaches the handler through ExecutedRoutedEventArgs.Parameter.
        /// </summary>
        private static RoutedCommand _moveTo = new RoutedCommand();
        private static RoutedCommand _copyTo = new RoutedCommand();
        /// <summary>
        /// Each of these four state commands is its own instance, so each needs its own
        /// CommandBinding to do anything.
        /// </summary>
        private static RoutedCommand _toWaiting = new RoutedCommand();
        private static RoutedCommand _toSleeping = new RoutedCommand();
        private static RoutedCommand _toRead = new RoutedCommand();
        private static RoutedCommand _toUnRead = new RoutedCommand();
        /// <summary>
        /// Update and UpdateAll are unrelated objects. Executing UpdateAll does not route through a
        /// binding for Update.
        /// </summary>
        private static RoutedCommand _update = new RoutedCommand();
        private static RoutedCommand _updateAll = new RoutedCommand();
        private static RoutedCommand _selectAll = new RoutedCommand();
        /// <summary>
        /// Marking and alerting get separate keyword and normal commands rather than one command
        /// with a parameter, and each reaches only its own binding.
        /// </summary>
        private static RoutedCommand _onlyMarkKeyword = new RoutedCommand();
        private static RoutedCommand _onlyAlertKeyword = new RoutedCommand();
        private static RoutedCommand _markNormal = new RoutedCommand();
        private static RoutedCommand _alertNormal = new RoutedCommand();
        /// <summary>
        /// Showing and hiding use two distinct commands rather than one command carrying a flag.
        /// </summary>
        private static RoutedCommand _showSubTitle = new RoutedCommand();
        private static RoutedCommand _hideSubTitle = new RoutedCommand();
        /// <summary>
        /// Setting and clearing priority are likewise two separate command objects.
        /// </summary>
        private static RoutedCommand _setPriority = new RoutedCommand();
        private static RoutedCommand _unsetPriority = new RoutedCommand();
        /// <summary>
        /// ReCheck is the last shared instance. Like the rest, it is assigned once by the static
        /// initializer.
        /// </summary>
        private static RoutedCommand _reCheck = new RoutedCommand();

        #region 添加
        /// <summary>
        /// 添加
        /// </summary>
        public static RoutedCommand Append
        {
            // Returns the stored field with no lazy creation or locking. Static field initializers
            // run before any member of the class can be read, so the value is never null here.
            get
            {
                return _append;
            }
        }
        #endregion

        #region 修改
        /// <summary>
        /// 修改
        /// </summary>
        public static RoutedCommand Modify
        {
            get
            {
                return _modify;
            }
        }        
        #endregion

        #region 详细信息
        /// <summary>
        /// 详细信息
        /// </summary>
        public static RoutedCommand Detail
        {
            get
            {
                return _detail;
            }
        } 
        #endregion

        #region 跳向标签页
        /// <summary>
        /// 跳向<标签页>
        /// </summary>
        public static RoutedCommand NavigateToMark
        {
            // Executing this command with no explicit target routes it from the element that has
            // keyboard focus. If no handler is found along that route, Execute does nothing and
            // CanExecute reports false.
            get
            {
                return _navigateToMark;
            }
        }
        #endregion

        #region 跳向详细内容
        /// <summary>
        /// 跳向<详细内容>
        /// </summary>
        public static RoutedCommand NavigateToDiff
        {
            get
            {
                return _navigateToDiff;
            }
        }
        #endregion

        #region 跳向网址
        /// <summary>
        /// 跳向网址
        /// </summary>
        public static RoutedCommand NavigateToUrl
        {
            get
            {
                return _navigateToUrl;
            }
        }
        #endregion

        #region 跳向RSS
        /// <summary>
        /// 跳向RSS
        /// </summary>
        public static RoutedCommand NavigateToRss
        {
            get
            {
                return _navigateToRss;
            }
        }
        #endregion

        #region 跳向关键字
        /// <summary>
        /// 跳向关键字
        /// </summary>
        public static RoutedCommand NavigateToKeyword
        {
            get
            {
                return _navigateToKeyword;
            }
        }
        #endregion

        #region 打开链接
        /// <summary>
        /// 打开链接
        /// </summary>
        public static RoutedCommand NavigateTo
        {
            get
            {
                return _navigateTo;
            }
        }
        #endregion

        #region 删除
        /// <summary>
        /// 删除
        /// </summary>
        public static RoutedCommand Delete
        {
            get
            {
                return _delete;
            }
        } 
        #endregion

        #region 从组中删除
        /// <summary>
        /// 从组中排除
        /// </summary>
        public static RoutedCommand DeleteFromGroup
        {
            // Returns a different object from Delete, so a menu item or input binding must
            // reference the property whose handler it means to reach.
            get
            {
                return _deleteFromGroup;
            }
        } 
        #endregion

        #region 移动到
        /// <summary>
        /// 移动到
        /// </summary>
        public static RoutedCommand MoveTo
        {
            get
            {
                return _moveTo;
            }
        } 
        #endregion

        #region 复制到
        /// <summary>
        /// 复制到
        /// </summary>
        public static RoutedCommand CopyTo
        {
            get
            {
                return _copyTo;
            }
        } 
        #endregion

        #region 等待
        /// <summary>
        /// 转到等待区
        /// </summary>
        public static RoutedCommand ToWaiting
        {
            // The getter is a plain field read, so repeated reads compare equal by reference,
            // which is what CommandBinding relies on.
            get
            {
                return _toWaiting;
            }
        }
        #endregion

        #region 休眠
        /// <summary>
        /// 转到休眠区
        /// </summary>
        public static RoutedCommand ToSleeping
        {
            get
            {
                return _toSleeping;
            }
        }
        #endregion

        #region 已读
        /// <summary>
        /// 转到已读
        /// </summary>
        public static RoutedCommand ToRead
        {
            get
            {
                return _toRead;
            }
        } 
        #endregion

        #region 未读
        /// <summary>
        /// 转到未读
        /// </summary>
        public static RoutedCommand ToUnRead
        {
            get
            {
                return _toUnRead;
            }
        }
        #endregion

        #region 更新
        /// <summary>
        /// 更新
        /// </summary>
        public static RoutedCommand Update
        {
            // Execution of Update raises routed events only; the work itself is done by whichever
            // handler is bound to this instance.
            get
            {
                return _update;
            }
        }
        #endregion

        #region 全部更新
        /// <summary>
        /// 全部更新
        /// </summary>
        public static RoutedCommand UpdateAll
        {
            get
            {
                return _updateAll;
            }
        }
        #endregion

        #region 全选
        /// <summary>
        /// 全选
        /// </summary>
        public static RoutedCommand SelectAll
        {
            // This is a separate instance from ApplicationCommands.SelectAll. A binding for the
            // built-in command does not handle this one, and Ctrl+A does not trigger it because it
            // carries no gestures.
            get
            {
                return _selectAll;
            }
        }
        #endregion

        #region 只监视关键字
        /// <summary>
        /// 只监视关键字
        /// </summary>
        public static RoutedCommand OnlyMarkKeyword
        {
            get
            {
                return _onlyMarkKeyword;
            }
        }
        #endregion

        #region 只警报关键字
        /// <summary>
        /// 只警报关键字
        /// </summary>
        public static RoutedCommand OnlyAlertKeyword
        {
            get
            {
                return _onlyAlertKeyword;
            }
        }
        #endregion

        #region 正常监视
        /// <summary>
        /// 正常监视
        /// </summary>
        public static RoutedCommand MarkNormal
        {
            get
            {
                return _markNormal;
            }
        }
        #endregion

        #region 正常警报
        /// <summary>
        /// 正常警报
        /// </summary>
        public static RoutedCommand AlertNormal
        {
            get
            {
                return _alertNormal;
            }
        }
        #endregion

        #region 打开字幕
        /// <summary>
        /// 打开字幕
        /// </summary>
        public static RoutedCommand ShowSubTitle
        {
            get
            {
                return _showSubTitle;
            }
        }
        #endregion

        #region 关闭字幕
        /// <summary>
        /// 关闭字幕
        /// </summary>
        public static RoutedCommand HideSubTitle
        {
            get
            {
                return _hideSubTitle;
            }
        }
        #endregion

        #region 设为优先
        /// <summary>
        /// 设为优先
        /// </summary>
        public static RoutedCommand SetPriority
        {
            get
            {
                return _setPriority;
            }
        }
        #endregion

        #region 取消优先
        /// <summary>
        /// 取消优先
        /// </summary>
        public static RoutedCommand UnSetPriority
        {
            get
            {
                return _unsetPriority;
            }
        } 
        #endregion

        #region 重新检测
        /// <summary>
        /// 重新检测
        /// </summary>
        public static RoutedCommand ReCheck
        {
            // Reading ReCheck, like every property here, has no side effects and allocates
            // nothing.
            get
            {
                return _reCheck;
            }
        }

        #endregion
    }
}
