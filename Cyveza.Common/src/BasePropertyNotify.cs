/*
 * Raises INotifyPropertyChanged notifications for derived classes and records each subscriber in a
 * list beside the combined delegate, so ClearPropertyChangedHandlers can detach them all at once.
 * Subclasses call OnPropertyChanged or OnMultiPropertyChanged from setters, and VerifyPropertyName
 * checks a name against the runtime type's properties.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Cyveza.Common
{
    public class BasePropertyNotify : INotifyPropertyChanged
    {
        private PropertyChangedEventHandler _propertyChanged;

        /// <summary>
        /// Mirrors the delegate's subscribers; a handler added twice appears twice, and each remove
        /// takes out one copy.
        /// </summary>
        private List<PropertyChangedEventHandler> _handlers = new List<PropertyChangedEventHandler>();

        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {             
                this._handlers.Add(value);
                _propertyChanged += value;
            }
            remove
            {
                _propertyChanged -= value;
                this._handlers.Remove(value);
            }
        }

        /// <summary>
        /// With no argument, the calling member's name is used, so a call from a property setter
        /// reports that property.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string PropertyName = null)
        {
            if (_propertyChanged != null)
                _propertyChanged.Invoke(this, new PropertyChangedEventArgs(PropertyName));
        }

        protected void OnMultiPropertyChanged(params string[] properties)
        {
            foreach (var property in properties)
            {
                this.OnPropertyChanged(property);
            }
        }

        [Conditional("DEBUG"), DebuggerStepThrough]
        public void VerifyPropertyName(string propertyName)
        {
            if (this.GetType().GetRuntimeProperties().SingleOrDefault(a => a.Name == propertyName) == null)
                throw new ArgumentException("Invalid property name: " + propertyName);
        }

        public void ClearPropertyChangedHandlers()
        {
            // Iterates a copy because each unsubscribe removes the handler from _handlers during
            // the loop.
            foreach (var handler in this._handlers.ToArray())
            {
                this.PropertyChanged -= handler;
            }
            this._handlers.Clear();
        }
    }
}
