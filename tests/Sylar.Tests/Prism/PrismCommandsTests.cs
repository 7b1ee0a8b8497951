using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Xunit;

namespace Sylar.Tests.Prism
{
    public class PrismCommandsTests
    {
        [Fact]
        public void DelegateCommandCanExecuteFollowsPredicate()
        {
            bool allowed = false;
            int raised = 0;
            var command = new DelegateCommand(() => { }, () => allowed);
            ((ICommand)command).CanExecuteChanged += (s, e) => raised++;
            Assert.False(((ICommand)command).CanExecute(null));

            allowed = true;
            command.RaiseCanExecuteChanged();

            Assert.True(((ICommand)command).CanExecute(null));
            Assert.Equal(1, raised);
        }
    }
}
