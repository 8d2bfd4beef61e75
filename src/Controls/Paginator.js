// Client behaviour of the Paginator control: previous / next links around the page text
// (PageFormat over the page index and TotalPages); a move raises PageIndexChanged, whose handler
// reads get_PageIndex().
Type.registerNamespace('OpenPhotoAlbum.Controls');

OpenPhotoAlbum.Controls.Paginator = function (element) {
    OpenPhotoAlbum.Controls.Paginator.initializeBase(this, [element]);
    this._previousPageText = '<';
    this._nextPageText = '>';
    this._pageFormat = '{0} / {1}';
    this._totalPages = 1;
    this._pageIndex = 1;
};

OpenPhotoAlbum.Controls.Paginator.prototype = {
    initialize: function () {
        OpenPhotoAlbum.Controls.Paginator.callBaseMethod(this, 'initialize');
        this._render();
    },

    dispose: function () {
        this._clear();
        OpenPhotoAlbum.Controls.Paginator.callBaseMethod(this, 'dispose');
    },

    _clear: function () {
        var links = this.get_element().getElementsByTagName('a');
        for (var i = 0; i < links.length; i++) {
            $clearHandlers(links[i]);
        }
        this.get_element().innerHTML = '';
    },

    _link: function (text, enabled, index) {
        var element = document.createElement(enabled ? 'a' : 'span');
        element.appendChild(document.createTextNode(text));
        if (enabled) {
            element.href = 'javascript:void(0)';
            $addHandler(element, 'click', Function.createDelegate(this, function () { this.set_PageIndex(index, true); }));
        }
        return element;
    },

    _render: function () {
        this._clear();
        var element = this.get_element();
        element.appendChild(this._link(this._previousPageText, this._pageIndex > 1, this._pageIndex - 1));
        element.appendChild(document.createTextNode(' ' + String.format(this._pageFormat, this._pageIndex, this._totalPages) + ' '));
        element.appendChild(this._link(this._nextPageText, this._pageIndex < this._totalPages, this._pageIndex + 1));
    },

    get_PageIndex: function () { return this._pageIndex; },
    set_PageIndex: function (value, raise) {
        this._pageIndex = value;
        this._render();
        var handler = this.get_events().getHandler('PageIndexChanged');
        if (raise && handler) {
            handler(this, Sys.EventArgs.Empty);
        }
    },
    add_PageIndexChanged: function (handler) { this.get_events().addHandler('PageIndexChanged', handler); },
    remove_PageIndexChanged: function (handler) { this.get_events().removeHandler('PageIndexChanged', handler); },
    get_PreviousPageText: function () { return this._previousPageText; },
    set_PreviousPageText: function (value) { this._previousPageText = value; },
    get_NextPageText: function () { return this._nextPageText; },
    set_NextPageText: function (value) { this._nextPageText = value; },
    get_PageFormat: function () { return this._pageFormat; },
    set_PageFormat: function (value) { this._pageFormat = value; },
    get_TotalPages: function () { return this._totalPages; },
    set_TotalPages: function (value) { this._totalPages = value; if (this.get_isInitialized()) { this._render(); } }
};

OpenPhotoAlbum.Controls.Paginator.registerClass('OpenPhotoAlbum.Controls.Paginator', Sys.UI.Control);

if (typeof (Sys) !== 'undefined') { Sys.Application.notifyScriptLoaded(); }
