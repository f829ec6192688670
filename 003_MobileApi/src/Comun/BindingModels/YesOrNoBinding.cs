/*
 * A yes/no question (YesOrNoView): the chosen value (NoOne when none), whether it may stay unanswered, and the
 * texts under each box.
 */
using MobileApi.Comun.Enums;
using Xamarin.Forms;

namespace MobileApi.Comun.BindingModels
{
    public class YesOrNoBinding
    {
        public CheckResult Value { get; set; } = CheckResult.NoOne;

        public bool CanBeNull { get; set; }

        public string YesText { get; set; }

        public string NoText { get; set; }

        public Thickness MarginIphone { get; set; }
    }
}
