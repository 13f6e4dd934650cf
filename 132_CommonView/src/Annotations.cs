using System;

namespace Common.View
{
    /// <summary>
    /// Values combine bitwise; None is 0, so it carries no bits.
    /// </summary>
    [Flags]
    public enum CollectionAccessType
    {
        None = 0x0,
        Read = 0x1,
        ModifyExistingContent = 0x2,
        /// <summary>
        /// Includes the ModifyExistingContent bit, so its value is 6 (2 | 4).
        /// </summary>
        UpdatedContent = ModifyExistingContent | 0x4,
    }


    [Flags]
    public enum ImplicitUseKindFlags
    {
        /// <summary>
        /// Equals 7 (1 | 2 | 4). Referring to members declared further down is legal in C#.
        /// </summary>
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,

        // Elements with attributed members are used when members are accessed.
        Access = 1,

        // Field, property, event are used when assigned.
        Assign = 2,

        // Class, struct is used when instantiated with default `new T()` or `default(T)` constructs.
        InstantiatedWithFixedConstructorSignature = 1 << 2,

        // Class, struct is used when instantiated with any constructor.
        InstantiatedNoFixedConstructorSignature = 1 << 3,
    }

    [Flags]
    public enum ImplicitUseTargetFlags
    {
        /// <summary>
        /// Same value as Itself, 1.
        /// </summary>
        Default = Itself,
        Itself = 1,

        // Members of entity marked with attribute are considered used.
        Members = 1 << 1,

        // Inherited entities are considered used.
        WithInheritors = 1 << 2,

        // Entity marked with attribute and all its members considered used.
        WithMembers = Itself | Members,
    }

    public enum AssertionConditionType
    {
        IS_TRUE = 0,
        IS_FALSE = 1,
        IS_NULL = 2,
        IS_NOT_NULL = 3,
    }

    public interface IDocumentViewModel
    {
        ZalneTro.Abstractions.Abstract.DocumentType DocumentType { get; set; }
    }

    public interface IDepartmentViewModel
    {
        ZalneTro.Abstractions.Abstract.DepartmentType DepartmentType { get; set; }
    }

    public interface IFileEditorViewModel
    {
        string FilePath { get; set; }
    }
}
