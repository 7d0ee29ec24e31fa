/*
 * Stores the code field view passed to Initialize and does nothing more.
 */
namespace Delirium.Core.Battle.CodeField
{
    public class CodeFieldController
    {
        private CodeFieldView _codeFieldView;
        
        public void Initialize(CodeFieldView codeFieldView)
        {
            _codeFieldView = codeFieldView;
        }
    }
}
