/*
 * Lets a StrangeIoC command pass values to the next command in its chain through the injection
 * binder. ReleaseWithParameters binds each value under its runtime type, and also binds a
 * ParameterContext that lists those types, before base.Release moves the chain on. The receiving
 * command's Execute unbinds all of them before doing its own work. The sender then unbinds
 * anything still left after Release returns. Subclasses put their work in RetainedExecute, which
 * runs only after Retain, so the chain waits until the command calls Release,
 * ReleaseWithParameters or Fail.
 */
namespace BoardKings.Utils.StrangeIOC
{
    using System;
    using System.Collections.Generic;
    using strange.extensions.command.impl;

    public abstract class ParameterSendingCommand : Command
    {
        /// <summary>
        /// Records which types were bound as parameters, so ReceiveAndUnbindChainedParameters knows
        /// what to remove.
        /// </summary>
        private class ParameterContext
        {
            public Type[] ParameterTypes;
        }

        /// <summary>
        /// Sealed so that subclasses cannot skip the order of unbind, PreRetain and Retain;
        /// unbinding comes first so that values meant for this command are not left bound for later
        /// resolutions.
        /// </summary>
        public sealed override void Execute()
        {
            this.ReceiveAndUnbindChainedParameters();
            this.PreRetain();
            this.Retain();

            this.RetainedExecute();
        }

        public abstract void RetainedExecute();

        protected virtual void PreRetain()
        {
        }

        protected virtual void PreRelease()
        {
        }

        protected virtual void PreFail()
        {
        }

        /// <summary>
        /// Binding comes before base.Release because releasing is what moves the chain on; the
        /// unbind afterwards clears any bindings still present, and returns early if the next
        /// command's Execute already removed them.
        /// </summary>
        public virtual void ReleaseWithParameters(params object[] parameters)
        {
            this.PreRelease();
            this.BindParametersForNextChainCommand(parameters);

            base.Release();

            this.ReceiveAndUnbindChainedParameters();
        }

        public override void Fail()
        {
            this.PreFail();

            base.Fail();
        }

        public override void Release()
        {
            this.PreRelease();

            base.Release();
        }

        private void BindParametersForNextChainCommand(object[] parameters)
        {
            // An empty call binds nothing, not even a ParameterContext.
            if (parameters.Length == 0)
            {
                return;
            }

            List<Type> listOfTypes = new List<Type>();

            for (int i = 0; i < parameters.Length; ++i)
            {
                object parameter = parameters [i];

                if (parameter == null)
                {
                    throw new InvalidOperationException("Cannot inject a null value to the next command");
                }

                // Binding uses the concrete runtime type, so a receiver must ask for that exact
                // type, not a base class or interface.
                Type parameterType = parameter.GetType();

                // The binder keys by type, so two values of one type would collide; for example
                // (5, "a") binds int and string, while (5, 7) throws on the 7.
                if (listOfTypes.Contains(parameterType))
                {
                    throw new InvalidOperationException("Cannot pass multiple parameters of the same type");
                }

                listOfTypes.Add(parameterType);

                // ToInject(false) binds the value as it is, without running injection into it.
                this.injectionBinder.Bind(parameterType).ToValue(parameter).ToInject(false);
            }

            var context = new ParameterContext {
                ParameterTypes = listOfTypes.ToArray()
            };

            this.injectionBinder.Bind<ParameterContext>().ToValue(context).ToInject(false);
        }

        private void ReceiveAndUnbindChainedParameters()
        {
            // No ParameterContext binding means nothing was passed, so there is nothing to unbind.
            var unbinding = this.injectionBinder.GetBinding<ParameterContext>();
            if (unbinding == null)
            {
                return;
            }

            var context = this.injectionBinder.GetInstance<ParameterContext>();

            foreach (var parameterType in context.ParameterTypes)
            {
                this.injectionBinder.Unbind(parameterType);
            }

            this.injectionBinder.Unbind<ParameterContext>();
        }
    }
}
