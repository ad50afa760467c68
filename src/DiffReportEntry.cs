using System;

/// <summary>
/// A diff report entry.
/// </summary>
public sealed class DiffReportEntry {
    /// <summary>
    /// The kind.
    /// </summary>
    private readonly DiffReportEntry.Kind kind;

    /// <summary>
    /// The host.
    /// </summary>
    private SimHost host;

    /// <summary>
    /// The simulated file.
    /// </summary>
    private SimFile file;

    /// <summary>
    /// The required file.
    /// </summary>
    private SimRequiredFile requiredFile;

    /// <summary>
    /// The desired contents.
    /// </summary>
    private ExaValue[] desiredContents;

    /// <summary>
    /// The simulated exa.
    /// </summary>
    private SimExa exa;

    /// <summary>
    /// Initializes a new instance of the <see cref="DiffReportEntry"/> class.
    /// </summary>
    /// <param name="kind">
    /// The kind.
    /// </param>
    private DiffReportEntry(
        DiffReportEntry.Kind kind)
    {
        // The constructor is private, so the static factories are the only way to build an entry.
        // Each factory fixes the kind here and then fills only the fields that kind uses. Every
        // other field stays null, and later code reads the kind to tell which fields hold data.
        this.kind = kind;
    }

    /// <summary>
    /// File is correct.
    /// </summary>
    /// <param name="host">
    /// The host.
    /// </param>
    /// <param name="file">
    /// The file.
    /// </param>
    /// <returns>
    /// The <see cref="DiffReportEntry"/>.
    /// </returns>
    public static DiffReportEntry FileIsCorrect(
        SimHost host,
        SimFile file)
    {
        // The object initializer can assign the private fields because it runs inside the class.
        // The kind is readonly and set in the constructor, while these fields are written once
        // here and not changed afterwards by any shown code.
        return new DiffReportEntry(DiffReportEntry.Kind.FileIsCorrect)
        {
            host = host,
            file = file
        };
    }

    /// <summary>
    /// File is allowed.
    /// </summary>
    /// <param name="host">
    /// The host.
    /// </param>
    /// <param name="file">
    /// The file.
    /// </param>
    /// <returns>
    /// The <see cref="DiffReportEntry"/>.
    /// </returns>
    public static DiffReportEntry FileIsAllowed(
        SimHost host,
        SimFile file)
    {
        // Same field layout as FileIsCorrect. Only the kind value tells the two apart.
        return new DiffReportEntry(DiffReportEntry.Kind.FileIsAllowed)
        {
            host = host,
            file = file
        };
    }

    /// <summary>
    /// The file is Missing.
    /// </summary>
    /// <param name="host">
    /// The host.
    /// </param>
    /// <param name="file">
    /// The file.
    /// </param>
    /// <returns>
    /// The <see cref="DiffReportEntry"/>.
    /// </returns>
    public static DiffReportEntry FileIsMissing(
        SimHost host,
        SimRequiredFile file)
    {
        // This kind keeps its file in requiredFile, not file, because a missing file exists only
        // as a requirement. The file field stays null for this kind.
        return new DiffReportEntry(DiffReportEntry.Kind.FileIsMissing)
        {
            host = host,
            requiredFile = file
        };
    }

    /// <summary>
    /// File has the wrong contents.
    /// </summary>
    /// <param name="host">
    /// The host.
    /// </param>
    /// <param name="file">
    /// The file.
    /// </param>
    /// <param name="desiredContents">
    /// The desired contents.
    /// </param>
    /// <returns>
    /// The <see cref="DiffReportEntry"/>.
    /// </returns>
    public static DiffReportEntry FileHasWrongContents(
        SimHost host,
        SimFile file,
        ExaValue[] desiredContents)
    {
        // The array is stored as passed in, not copied. Later changes to it by the caller show up
        // in this entry and in every fields struct it returns.
        return new DiffReportEntry(DiffReportEntry.Kind.FileHasWrongContents)
        {
            host = host,
            file = file,
            desiredContents = desiredContents
        };
    }

    /// <summary>
    /// File should not exist.
    /// </summary>
    /// <param name="host">
    /// The host.
    /// </param>
    /// <param name="file">
    /// The file.
    /// </param>
    /// <returns>
    /// The <see cref="DiffReportEntry"/>.
    /// </returns>
    public static DiffReportEntry FileShouldNotExist(
        SimHost host,
        SimFile file)
    {
        // Same field layout as FileIsCorrect. Only the kind value marks the file as one to remove.
        return new DiffReportEntry(DiffReportEntry.Kind.FileShouldNotExist)
        {
            host = host,
            file = file
        };
    }

    /// <summary>
    /// Exa is correct.
    /// </summary>
    /// <param name="exa">
    /// The exa.
    /// </param>
    /// <returns>
    /// The <see cref="DiffReportEntry"/>.
    /// </returns>
    public static DiffReportEntry ExaIsCorrect(
        SimExa exa)
    {
        // Exa entries carry no host. Host, file, requiredFile and desiredContents all stay null
        // for this kind.
        return new DiffReportEntry(DiffReportEntry.Kind.ExaIsCorrect)
        {
            exa = exa
        };
    }

    /// <summary>
    /// Exa should not exist.
    /// </summary>
    /// <param name="exa">
    /// The exa.
    /// </param>
    /// <returns>
    /// The <see cref="DiffReportEntry"/>.
    /// </returns>
    public static DiffReportEntry ExaShouldNotExist(
        SimExa exa)
    {
        // Like ExaIsCorrect, only the exa is set. The two kinds differ only in their kind value.
        return new DiffReportEntry(DiffReportEntry.Kind.ExaShouldNotExist)
        {
            exa = exa
        };
    }

    /// <summary>
    /// Checks if is file is correct.
    /// </summary>
    /// <returns>
    /// The <see cref="bool"/>.
    /// </returns>
    public bool IsFileCorrect()
    {
        // The Is methods compare the kind only. They never throw, so callers can use them to test
        // before calling the throwing Get methods.
        return this.kind == DiffReportEntry.Kind.FileIsCorrect;
    }

    /// <summary>
    /// Checks if is file is allowed.
    /// </summary>
    /// <returns>
    /// The <see cref="bool"/>.
    /// </returns>
    public bool IsFileAllowed()
    {
        return this.kind == DiffReportEntry.Kind.FileIsAllowed;
    }

    /// <summary>
    /// Checks if is file is missing.
    /// </summary>
    /// <returns>
    /// The <see cref="bool"/>.
    /// </returns>
    public bool IsFileMissing()
    {
        return this.kind == DiffReportEntry.Kind.FileIsMissing;
    }

    /// <summary>
    /// Checks if is file has wrong contents.
    /// </summary>
    /// <returns>
    /// The <see cref="bool"/>.
    /// </returns>
    public bool IsFileWithWrongContents()
    {
        return this.kind == DiffReportEntry.Kind.FileHasWrongContents;
    }

    /// <summary>
    /// Checks if is file should not exist.
    /// </summary>
    /// <returns>
    /// The <see cref="bool"/>.
    /// </returns>
    public bool IsFileThatShouldNotExist()
    {
        return this.kind == DiffReportEntry.Kind.FileShouldNotExist;
    }

    /// <summary>
    /// Checks if is Exa is correct.
    /// </summary>
    /// <returns>
    /// The <see cref="bool"/>.
    /// </returns>
    public bool IsExaCorrect()
    {
        return this.kind == DiffReportEntry.Kind.ExaIsCorrect;
    }

    /// <summary>
    /// Checks if is Exa should not exist.
    /// </summary>
    /// <returns>
    /// The <see cref="bool"/>.
    /// </returns>
    public bool IsExaThatShouldNotExist()
    {
        return this.kind == DiffReportEntry.Kind.ExaShouldNotExist;
    }

    /// <summary>
    /// Gets the fields of the File Is Correct variant.
    /// </summary>
    /// <returns>
    /// The <see cref="DiffReportEntry.FileIsCorrectFields"/>.
    /// </returns>
    /// <exception cref="InvalidOperationException">
    /// Thrown when this entry is of another kind.
    /// </exception>
    public DiffReportEntry.FileIsCorrectFields GetFileIsCorrectFields()
    {
        // The guard keeps callers from reading fields that this kind never set. Without it, they
        // would silently get nulls from another variant's layout.
        if (this.kind != DiffReportEntry.Kind.FileIsCorrect)
        {
            throw new InvalidOperationException(
                "The variant of this DiffReportEntry is not FileIsCorrect.");
        }

        // The fields are returned as a new struct. Reassigning Host or File on the copy leaves
        // this entry unchanged.
        return new DiffReportEntry.FileIsCorrectFields
        {
            Host = this.host,
            File = this.file
        };
    }

    /// <summary>
    /// Gets the fields of the File Is Allowed variant.
    /// </summary>
    /// <returns>
    /// The <see cref="DiffReportEntry.FileIsAllowedFields"/>.
    /// </returns>
    /// <exception cref="InvalidOperationException">
    /// Thrown when this entry is of another kind.
    /// </exception>
    public DiffReportEntry.FileIsAllowedFields GetFileIsAllowedFields()
    {
        if (this.kind != DiffReportEntry.Kind.FileIsAllowed)
        {
            throw new InvalidOperationException(
                "The variant of this DiffReportEntry is not FileIsAllowed.");
        }

        return new DiffReportEntry.FileIsAllowedFields
        {
            Host = this.host,
            File = this.file
        };
    }

    /// <summary>
    /// Gets the fields of the File Is Missing variant.
    /// </summary>
    /// <returns>
    /// The <see cref="DiffReportEntry.FileIsMissingFields"/>.
    /// </returns>
    /// <exception cref="InvalidOperationException">
    /// Thrown when this entry is of another kind.
    /// </exception>
    public DiffReportEntry.FileIsMissingFields GetFileIsMissingFields()
    {
        if (this.kind != DiffReportEntry.Kind.FileIsMissing)
        {
            throw new InvalidOperationException(
                "The variant of this DiffReportEntry is not FileIsMissing.");
        }

        // RequiredFile is the only file reference set for this kind. The File field of other kinds
        // has no counterpart here.
        return new DiffReportEntry.FileIsMissingFields
        {
            Host = this.host,
            RequiredFile = this.requiredFile
        };
    }

    /// <summary>
    /// Gets the fields of the File Has Wrong Contents variant.
    /// </summary>
    /// <returns>
    /// The <see cref="DiffReportEntry.FileHasWrongContentsFields"/>.
    /// </returns>
    /// <exception cref="InvalidOperationException">
    /// Thrown when this entry is of another kind.
    /// </exception>
    public DiffReportEntry.FileHasWrongContentsFields GetFileHasWrongContentsFields()
    {
        if (this.kind != DiffReportEntry.Kind.FileHasWrongContents)
        {
            throw new InvalidOperationException(
                "The variant of this DiffReportEntry is not FileHasWrongContents.");
        }

        // The struct copy still shares the DesiredContents array with this entry. Writing into its
        // elements changes the stored desired contents.
        return new DiffReportEntry.FileHasWrongContentsFields
        {
            Host = this.host,
            File = this.file,
            DesiredContents = this.desiredContents
        };
    }

    /// <summary>
    /// Gets the fields of the File Should Not Exist variant.
    /// </summary>
    /// <returns>
    /// The <see cref="DiffReportEntry.FileShouldNotExistFields"/>.
    /// </returns>
    /// <exception cref="InvalidOperationException">
    /// Thrown when this entry is of another kind.
    /// </exception>
    public DiffReportEntry.FileShouldNotExistFields GetFileShouldNotExistFields()
    {
        if (this.kind != DiffReportEntry.Kind.FileShouldNotExist)
        {
            throw new InvalidOperationException(
                "The variant of this DiffReportEntry is not FileShouldNotExist.");
        }

        return new DiffReportEntry.FileShouldNotExistFields
        {
            Host = this.host,
            File = this.file
        };
    }

    /// <summary>
    /// Gets the fields of the Exa Is Correct variant.
    /// </summary>
    /// <returns>
    /// The <see cref="DiffReportEntry.ExaIsCorrectFields"/>.
    /// </returns>
    /// <exception cref="InvalidOperationException">
    /// Thrown when this entry is of another kind.
    /// </exception>
    public DiffReportEntry.ExaIsCorrectFields GetExaIsCorrectFields()
    {
        if (this.kind != DiffReportEntry.Kind.ExaIsCorrect)
        {
            throw new InvalidOperationException(
                "The variant of this DiffReportEntry is not ExaIsCorrect.");
        }

        // Only Exa is copied, because exa kinds never set a host or file.
        return new DiffReportEntry.ExaIsCorrectFields
        {
            Exa = this.exa
        };
    }

    /// <summary>
    /// Gets the fields of the Exa Should Not Exist variant.
    /// </summary>
    /// <returns>
    /// The <see cref="DiffReportEntry.ExaShouldNotExistFields"/>.
    /// </returns>
    /// <exception cref="InvalidOperationException">
    /// Thrown when this entry is of another kind.
    /// </exception>
    public DiffReportEntry.ExaShouldNotExistFields GetExaShouldNotExistFields()
    {
        if (this.kind != DiffReportEntry.Kind.ExaShouldNotExist)
        {
            throw new InvalidOperationException(
                "The variant of this DiffReportEntry is not ExaShouldNotExist.");
        }

        return new DiffReportEntry.ExaShouldNotExistFields
        {
            Exa = this.exa
        };
    }

    /// <summary>
    /// If this is the file is correct kind,
    /// invoke the given action with the fields.
    /// </summary>
    /// <param name="a">
    /// The action to invoke.
    /// </param>
    /// <returns>
    /// The <see cref="DiffReportEntry"/>.
    /// </returns>
    public DiffReportEntry IfFileIsCorrect(
        Action<DiffReportEntry.FileIsCorrectFields> a)
    {
        // The action runs only when the kind matches. Otherwise nothing happens, so a null action
        // fails only on a matching entry. Returning this lets calls for several kinds be chained
        // on one entry, with at most one of them firing.
        switch (this.kind)
        {
            case DiffReportEntry.Kind.FileIsCorrect:
                // The Get method repeats the kind check, which always passes here because the
                // switch already matched.
                a(this.GetFileIsCorrectFields());
                break;
            default:
                break;
        }

        return this;
    }

    /// <summary>
    /// If this is the file is allowed kind,
    /// invoke the given action with the fields.
    /// </summary>
    /// <param name="a">
    /// The action to invoke.
    /// </param>
    /// <returns>
    /// The <see cref="DiffReportEntry"/>.
    /// </returns>
    public DiffReportEntry IfFileIsAllowed(
        Action<DiffReportEntry.FileIsAllowedFields> a)
    {
        switch (this.kind)
        {
            case DiffReportEntry.Kind.FileIsAllowed:
                a(this.GetFileIsAllowedFields());
                break;
            default:
                break;
        }

        return this;
    }

    /// <summary>
    /// If this is the file is missing kind,
    /// invoke the given action with the fields.
    /// </summary>
    /// <param name="a">
    /// The action to invoke.
    /// </param>
    /// <returns>
    /// The <see cref="DiffReportEntry"/>.
    /// </returns>
    public DiffReportEntry IfFileIsMissing(
        Action<DiffReportEntry.FileIsMissingFields> a)
    {
        switch (this.kind)
        {
            case DiffReportEntry.Kind.FileIsMissing:
                a(this.GetFileIsMissingFields());
                break;
            default:
                break;
        }

        return this;
    }

    /// <summary>
    /// If this is the file has wrong contents kind,
    /// invoke the given action with the fields.
    /// </summary>
    /// <param name="a">
    /// The action to invoke.
    /// </param>
    /// <returns>
    /// The <see cref="DiffReportEntry"/>.
    /// </returns>
    public DiffReportEntry IfFileHasWrongContents(
        Action<DiffReportEntry.FileHasWrongContentsFields> a)
    {
        switch (this.kind)
        {
            case DiffReportEntry.Kind.FileHasWrongContents:
                a(this.GetFileHasWrongContentsFields());
                break;
            default:
                break;
        }

        return this;
    }

    /// <summary>
    /// If this is the file should not exist kind,
    /// invoke the given action with the fields.
    /// </summary>
    /// <param name="a">
    /// The action to invoke.
    /// </param>
    /// <returns>
    /// The <see cref="DiffReportEntry"/>.
    /// </returns>
    public DiffReportEntry IfFileShouldNotExist(
        Action<DiffReportEntry.FileShouldNotExistFields> a)
    {
        switch (this.kind)
        {
            case DiffReportEntry.Kind.FileShouldNotExist:
                a(this.GetFileShouldNotExistFields());
                break;
            default:
                break;
        }

        return this;
    }

    /// <summary>
    /// If this is the Exa is correct kind,
    /// invoke the given action with the fields.
    /// </summary>
    /// <param name="a">
    /// The action to invoke.
    /// </param>
    /// <returns>
    /// The <see cref="DiffReportEntry"/>.
    /// </returns>
    public DiffReportEntry IfExaIsCorrect(
        Action<DiffReportEntry.ExaIsCorrectFields> a)
    {
        switch (this.kind)
        {
            case DiffReportEntry.Kind.ExaIsCorrect:
                a(this.GetExaIsCorrectFields());
                break;
            default:
                break;
        }

        return this;
    }

    /// <summary>
    /// If this is the Exa should not exist kind,
    /// invoke the given action with the fields.
    /// </summary>
    /// <param name="a">
    /// The action to invoke.
    /// </param>
    /// <returns>
    /// The <see cref="DiffReportEntry"/>.
    /// </returns>
    public DiffReportEntry IfExaShouldNotExist(
        Action<DiffReportEntry.ExaShouldNotExistFields> a)
    {
        switch (this.kind)
        {
            case DiffReportEntry.Kind.ExaShouldNotExist:
                a(this.GetExaShouldNotExistFields());
                break;
            default:
                break;
        }

        return this;
    }

    /// <summary>
    /// Invokes the action that matches the kind of this entry
    /// with the fields of that kind.
    /// </summary>
    /// <param name="fFileIsCorrect">
    /// The file Is Correct.
    /// </param>
    /// <param name="fFileIsAllowed">
    /// The file Is Allowed.
    /// </param>
    /// <param name="fFileIsMissing">
    /// The file Is Missing.
    /// </param>
    /// <param name="fFileHasWrongContents">
    /// The file Has Wrong Contents.
    /// </param>
    /// <param name="fFileShouldNotExist">
    /// The file Should Not Exist.
    /// </param>
    /// <param name="fExaIsCorrect">
    /// The Exa Is Correct.
    /// </param>
    /// <param name="fExaShouldNotExist">
    /// The Exa Should Not Exist.
    /// </param>
    public void Match(Action<DiffReportEntry.FileIsCorrectFields> fFileIsCorrect, Action<DiffReportEntry.FileIsAllowedFields> fFileIsAllowed, Action<DiffReportEntry.FileIsMissingFields> fFileIsMissing, Action<DiffReportEntry.FileHasWrongContentsFields> fFileHasWrongContents, Action<DiffReportEntry.FileShouldNotExistFields> fFileShouldNotExist, Action<DiffReportEntry.ExaIsCorrectFields> fExaIsCorrect,
        Action<DiffReportEntry.ExaShouldNotExistFields> fExaShouldNotExist)
    {
        // At most one action runs: the one paired with this entry's kind. The others are never
        // invoked, so a caller may pass null for kinds it knows cannot occur. The action for the
        // actual kind must not be null. The default branch does nothing, so a kind without a case
        // here is silently ignored.
        switch (this.kind)
        {
            case DiffReportEntry.Kind.FileIsCorrect:
                // Each branch calls the Get method for the same kind, so its guard never throws on
                // this path.
                fFileIsCorrect(this.GetFileIsCorrectFields());
                break;
            case DiffReportEntry.Kind.FileIsAllowed:
                fFileIsAllowed(this.GetFileIsAllowedFields());
                break;
            case DiffReportEntry.Kind.FileIsMissing:
                fFileIsMissing(this.GetFileIsMissingFields());
                break;
            case DiffReportEntry.Kind.FileHasWrongContents:
                fFileHasWrongContents(this.GetFileHasWrongContentsFields());
                break;
            case DiffReportEntry.Kind.FileShouldNotExist:
                fFileShouldNotExist(this.GetFileShouldNotExistFields());
                break;
            case DiffReportEntry.Kind.ExaIsCorrect:
                fExaIsCorrect(this.GetExaIsCorrectFields());
                break;
            case DiffReportEntry.Kind.ExaShouldNotExist:
                fExaShouldNotExist(this.GetExaShouldNotExistFields());
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Convert to string.
    /// </summary>
    /// <returns>
    /// The <see cref="string"/>.
    /// </returns>
    /// <exception cref="InvalidProgramException">
    /// Thrown when the kind is unknown.
    /// </exception>
    public override string ToString()
    {
        // Each branch formats only the fields its kind sets, so null fields from other variants
        // never appear in the text.
        switch (this.kind)
        {
            case DiffReportEntry.Kind.FileIsCorrect:
                return string.Format(
                    "{0}({1}, {2})",
                    this.kind,
                    this.host,
                    this.file);
            case DiffReportEntry.Kind.FileIsAllowed:
                return string.Format(
                    "{0}({1}, {2})",
                    this.kind,
                    this.host,
                    this.file);
            case DiffReportEntry.Kind.FileIsMissing:
                return string.Format(
                    "{0}({1}, {2})",
                    this.kind,
                    this.host,
                    this.requiredFile);
            // String.Format applies ToString to the array itself, not to each of its elements.
            case DiffReportEntry.Kind.FileHasWrongContents:
                return string.Format(
                    "{0}({1}, {2}, {3})",
                    this.kind,
                    this.host,
                    this.file,
                    this.desiredContents);
            case DiffReportEntry.Kind.FileShouldNotExist:
                return string.Format(
                    "{0}({1}, {2})",
                    this.kind,
                    this.host,
                    this.file);
            case DiffReportEntry.Kind.ExaIsCorrect:
                return string.Format(
                    "{0}({1})",
                    this.kind,
                    this.exa);
            case DiffReportEntry.Kind.ExaShouldNotExist:
                return string.Format(
                    "{0}({1})",
                    this.kind,
                    this.exa);
            // Every Kind value has a case above, so this is reached only if a kind is added
            // without a branch here.
            default:
                throw new InvalidProgramException();
        }
    }

    /// <summary>
    /// The File Is Correct fields.
    /// </summary>
    public struct FileIsCorrectFields
    {
        /// <summary>
        /// The host.
        /// </summary>
        public SimHost Host;

        /// <summary>
        /// The file.
        /// </summary>
        public SimFile File;
    }

    /// <summary>
    /// The kind.
    /// </summary>
    private enum Kind
    {
        /// <summary>
        /// Kind is private, so callers learn the kind only through the Is methods, the Get methods,
        /// the If methods or Match. A new value also needs its own factory, Is method, fields
        /// struct, Get method, If method, Match branch and ToString branch. Without the ToString
        /// branch, the new kind reaches the default there and throws.
        /// </summary>
        FileIsCorrect,

        FileIsAllowed,

        FileIsMissing,

        FileHasWrongContents,

        FileShouldNotExist,

        ExaIsCorrect,

        ExaShouldNotExist
    }

    /// <summary>
    /// The File Is Allowed fields.
    /// </summary>
    public struct FileIsAllowedFields
    {
        /// <summary>
        /// The host.
        /// </summary>
        public SimHost Host;

        /// <summary>
        /// The file.
        /// </summary>
        public SimFile File;
    }

    /// <summary>
    /// The Exa Should Not Exist fields.
    /// </summary>
    public struct ExaShouldNotExistFields
    {
        /// <summary>
        /// The exa.
        /// </summary>
        public SimExa Exa;
    }

    /// <summary>
    /// The File Should Not Exist fields.
    /// </summary>
    public struct FileShouldNotExistFields
    {
        /// <summary>
        /// The host.
        /// </summary>
        public SimHost Host;

        /// <summary>
        /// The file.
        /// </summary>
        public SimFile File;
    }

    /// <summary>
    /// The File Is Missing fields.
    /// </summary>
    public struct FileIsMissingFields
    {
        /// <summary>
        /// The host.
        /// </summary>
        public SimHost Host;

        /// <summary>
        /// The file.
        /// </summary>
        public SimRequiredFile RequiredFile;
    }

    /// <summary>
    /// The Exa Is Correct fields.
    /// </summary>
    public struct ExaIsCorrectFields
    {
        /// <summary>
        /// The exa.
        /// </summary>
        public SimExa Exa;
    }

    /// <summary>
    /// The File Has Wrong Contents fields.
    /// </summary>
    public struct FileHasWrongContentsFields
    {
        /// <summary>
        /// The host.
        /// </summary>
        public SimHost Host;

        /// <summary>
        /// The file.
        /// </summary>
        public SimFile File;

        /// <summary>
        /// The desired contents.
        /// </summary>
        public ExaValue[] DesiredContents;
    }
}
