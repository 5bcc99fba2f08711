/*
 * Turns a lambda selector over a view model into a list of property names, so callers can ask
 * whether a changed property is one they watch. Assigning Selector parses the expression and
 * replaces PropertiesToWatch. The constructor resolves a selector from the IoC container and
 * assigns it through that setter, so the list is filled before first use. Accepted shapes are a
 * member access, a unary-wrapped member access, or an anonymous-object creation whose arguments
 * are all member accesses; anything else throws SyntaxErrorException.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq.Expressions;
using BRIBERIO.Ioc;
using BRIBERIO.MVVM;

namespace BRIBERIO.Tools.Mvvm
    {
    /// <summary>
    /// Implementacja PropertiesWatchera.
    /// Wyszukuje ona nazwy wlasności podane w wyrażeniu, albo tylko jedną, albo nawet
    /// kilka używając NewExpression, i przypisuje je do listy "PropertiesToWatch".
    /// </summary>
    public class PropertiesWatcher<TViewModel> where TViewModel : BindableBase
        {
        /// <summary>
        /// Pole przechowujące tłumaczone wyrażenie
        /// </summary>
        Expression<Func<TViewModel, object>> _selector;

        public Expression<Func<TViewModel, object>> Selector
            {
            get { return _selector; }
            set
                {
                // Parsing runs before the field is stored, so a selector that throws leaves both
                // the old selector and the old list in place.
                PropertiesToWatch = RegisterPropertiesWatcher(value);
                _selector = value;
                }
            }

        public bool CanRaise(string propertyName)
            {
            // When the selector is null the list is empty, so this returns false for every name.
            return PropertiesToWatch.Contains(propertyName);
            }
        public PropertiesWatcher ()
            {
            Selector = IocCore.Instance.Resolve<Expression<Func<TViewModel, object>>>();
            }


        public List<string> PropertiesToWatch { get; set; }

        protected List<string> RegisterPropertiesWatcher(Expression<Func<TViewModel, object>> selector)
            {
            
            var propertyNames = new List<string>();
            // A null selector yields an empty list instead of an exception.
            if (selector != null)
                {
                processSelector(propertyNames, selector);
                }
            return propertyNames;
            }


        protected void processSelector(List<string> properties, Expression<Func<TViewModel, object>> selector)
            {
            LambdaExpression lambda = selector;
            if (lambda.Body is MemberExpression)
                {
                var memExp = (MemberExpression) lambda.Body;
                properties.Add(memExp.Member.Name);
                }
            else if (lambda.Body is UnaryExpression)
                {
                // A value-type property boxed to object arrives wrapped in a Convert node, e.g. x
                // => x.Count, so the name is read from its operand.
                var unaryExpression = (UnaryExpression)lambda.Body;
                properties.Add(((MemberExpression) unaryExpression.Operand).Member.Name);
                }
            else if (lambda.Body.NodeType == ExpressionType.New)
                {
                // For x => new { x.Name, x.Age } this collects ["Name", "Age"]; a computed
                // argument such as x.Age + 1 throws below.
                var newExpression = (NewExpression) lambda.Body;
                foreach (var arg in newExpression.Arguments)
                    {
                    if (arg is MemberExpression)
                        {
                        var memberExpression = (MemberExpression) arg;
                        properties.Add(memberExpression.Member.Name);
                        }
                    else
                        {
                        throw new SyntaxErrorException(SystemResource.PropertiesWatcher_procesSelector_SyntaxException);
                        }
                    }
                }
            else
                {
                throw new SyntaxErrorException(SystemResource.PropertiesWatcher_procesSelector_SyntaxException);
                }
            }
        }
    }
