/*
 * Builds each menu view model from the shared context and returns it after handing it to a pane
 * selector. The group, repeat, rotate, mirror, unmodifiable and nesting menus get the step list,
 * an index and a modify flag and go through Right. The math-help menus take only the context and
 * go through Left. Callers get back the same instance that was placed, so they can keep working
 * with it.
 */
using System.Collections.Generic;
using PlasmaInterconStandalone.ViewModel;

namespace PlasmaInterconStandalone
{
    // The menus MainWindow's group, transform, import and math-help functions open. Math help goes
    // on the left, beside the step menu it helps with.
    internal partial class Navigator
    {
        /// <summary>
        /// Generic so each loader returns its concrete view model type; LeftSelectedViewModel is
        /// set before the return, so the caller gets the instance already chosen for the left pane.
        /// </summary>
        T Left<T>(T vm) { context.LeftSelectedViewModel = vm; return vm; }

        /// <summary>
        /// The list, index and flag pass unchanged to the constructor; the menu itself decides what
        /// they mean.
        /// </summary>
        public GroupMenuViewModel LoadGroupMenuViewModel(List<Data> data, int i, bool modify) => Right(new GroupMenuViewModel(context, data, i, modify));
        public RepeatMenuViewModel LoadRepeatMenuViewModel(List<Data> data, int i, bool modify) => Right(new RepeatMenuViewModel(context, data, i, modify));
        public RotateMenuViewModel LoadRotateMenuViewModel(List<Data> data, int i, bool modify) => Right(new RotateMenuViewModel(context, data, i, modify));
        public MirrorMenuViewModel LoadMirrorMenuViewModel(List<Data> data, int i, bool modify) => Right(new MirrorMenuViewModel(context, data, i, modify));
        public UnmodifiableMenuViewModel LoadUnmodifiableMenuViewModel(List<Data> data, int i, bool modify) => Right(new UnmodifiableMenuViewModel(context, data, i, modify));

        /// <summary>
        /// Same construction as the expression-bodied loaders above, written as a block.
        /// </summary>
        public NestingMenuViewModel LoadNestingMenuViewModel(List<Data> data, int i, bool modify)
        {
            return Right(new NestingMenuViewModel(context, data, i, modify));
        }

        public MathHelpMenuViewModel LoadMathHelpMenuViewModel() => Left(new MathHelpMenuViewModel(context));
        public TriangleRightMenuViewModel LoadTriangleRightMenuViewModel() => Left(new TriangleRightMenuViewModel(context));
        public TriangleOtherMenuViewModel LoadTriangleOtherMenuViewModel() => Left(new TriangleOtherMenuViewModel(context));
        public TangentLineArcMenuViewModel LoadTangentLineArcMenuViewModel() => Left(new TangentLineArcMenuViewModel(context));
        public TangentArcArcMenuViewModel LoadTangentArcArcMenuViewModel() => Left(new TangentArcArcMenuViewModel(context));
        public TangentLineArcArcMenuViewModel LoadTangentLineArcArcMenuViewModel() => Left(new TangentLineArcArcMenuViewModel(context));
        public TangentArcArcArcMenuViewModel LoadTangentArcArcArcMenuViewModel() => Left(new TangentArcArcArcMenuViewModel(context));
        public IntersectionLineLineMenuViewModel LoadIntersectionLineLineMenuViewModel() => Left(new IntersectionLineLineMenuViewModel(context));
        public IntersectionLineArcMenuViewModel LoadIntersectionLineArcMenuViewModel() => Left(new IntersectionLineArcMenuViewModel(context));
        public IntersectionArcArcMenuViewModel LoadIntersectionArcArcMenuViewModel() => Left(new IntersectionArcArcMenuViewModel(context));
    }
}
